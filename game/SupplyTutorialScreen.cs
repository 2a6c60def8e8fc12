/*
 * Moves the Highlighter onto the first SupplyPlane found, and does nothing when either is missing.
 */
using UnityEngine;

public class SupplyTutorialScreen : TutorialScreen {
	public Transform Highlighter;
	

	public override void Start()
	{
		// Just mark it
		SupplyPlane plane = (SupplyPlane)FindObjectOfType(typeof(SupplyPlane));
		if(plane != null && Highlighter != null )
		{
			Highlighter.transform.position = plane.transform.position;
		}
		base.Start();
	}
}
