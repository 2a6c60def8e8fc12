/*
 * Carries only a public loaded flag, false by default; Start and Update do nothing.
 */
using UnityEngine;

public class WaitUntilLoaded : MonoBehaviour
{
    public bool loaded = false;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
