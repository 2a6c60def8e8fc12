/*
 * Shows the launch message and points two arrows at BaseTarget. The second arrow's Offset is
 * negated, so the pair sits on opposite sides of the target.
 */
using UnityEngine;

public class LaunchTutorialScreen : TutorialScreen {

	public Transform BaseTarget;
	
	public override void Start()
	{
		GameManager.instance.gui.TickerTape.ShowMessage(Message, TextSpeed);

		HelperArrow arrow = GameManager.instance.gui.SpawnHelpArrow();
		arrow.SetupDirection(BaseTarget);

		HelperArrow arrow2 = GameManager.instance.gui.SpawnHelpArrow();
		arrow2.Offset = -arrow2.Offset;
		arrow2.SetupDirection(BaseTarget);

		BaseTarget.transform.parent = null;
		base.Start();
	}


	private void Update()
	{

	}
}
