/*
 * Holds one traced missile path: up to 50 segment points, how many are in use, and its base,
 * missile and tracker.
 */
using UnityEngine;

public class TracedPath
{
    const int segments = 50;
    public Vector2[] segs = new Vector2[segments];
    public Vector2 lastSegStart;
    public int segCount;
    public RocketBase rocketBase;
    public Missile selected;
    public Vector3[] curvePointsWorld = new Vector3[segments];
    public TouchTracker tracker;
}
