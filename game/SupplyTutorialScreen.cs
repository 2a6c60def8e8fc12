/*
 * Moves the Highlighter onto the first SupplyPlane found, and does nothing when either is missing.
 */
using UnityEngine;

public class SupplyTutorialScreen : TutorialScreen {
	public Transform Highlighter;
	

	public override void Start()
	{
		// Just mark it
		SupplyPlane sp = (SupplyPlane)FindObjectOfType(typeof(SupplyPlane));
		if(sp != null && Highlighter != null )
		{
			Highlighter.transform.position = sp.transform.position;
		}
		base.Start();
	}
}
