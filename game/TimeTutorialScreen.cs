/*
 * Points one arrow at each transform in BaseTarget, using the shared Offsets, and detaches each
 * target from its parent. An empty array spawns no arrows.
 */
using UnityEngine;

public class TimeTutorialScreen : TutorialScreen {

	public Transform[] BaseTarget = new Transform[] { };
	public Vector3 Offsets = Vector3.zero;

	public override void Start()
	{
		foreach (Transform t in BaseTarget)
		{
			HelperArrow arrow = GameManager.instance.gui.SpawnHelpArrow();
			arrow.Offset = Offsets;
			arrow.SetupDirection(t);

			t.parent = null;
		}

		base.Start();
	}


	private void Update()
	{

	}
}
