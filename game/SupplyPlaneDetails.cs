/*
 * Holds a supply interval override, defaulting to 20 and 30, and an enemy-supply flag; it has no
 * behaviour.
 */
using UnityEngine;

public class SupplyPlaneDetails : MonoBehaviour {
    public Vector2 SupplyIntervalOverride = new Vector2(20f, 30f);
    public bool UseEnemySupply = true;


	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
