/*
 * Spawns ArrowCount arrows at ArrowStartPoint. Each arrow shares Offsets, and its TargetOffset is
 * stepped up on y by ArrowSpacing.
 */
using UnityEngine;

public class PassingTutorialScreen : TutorialScreen {
	public Transform ArrowStartPoint;
	public int ArrowCount = 3;
	public float ArrowSpacing = 30.0f;
	public Vector3 Offsets = Vector3.zero;

	public override void Start()
	{
		if(ArrowStartPoint != null)
		{
			float count = 0.0f;
			for(int i = 0; i < ArrowCount; ++i)
			{
				HelperArrow upArrow = GameManager.instance.gui.SpawnHelpArrow();
				upArrow.Offset = Offsets;
				upArrow.SetupDirection(ArrowStartPoint); 
				// With the defaults of 3 arrows and spacing 30, the y offsets are 0, 30 and 60.
				upArrow.TargetOffset = new Vector3(0,count, 0);
				ArrowStartPoint.parent = null;
				count += ArrowSpacing;
			}
		}
		base.Start();
	}
	
	private void Update()
	{
		
	}
}
