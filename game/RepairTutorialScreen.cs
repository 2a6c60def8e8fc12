/*
 * Shows its message and puts a pair of arrows on each nuked player base, the second with negated
 * Offset to mirror the first. It destroys itself after SlideTime seconds.
 */
using UnityEngine;

public class RepairTutorialScreen : TutorialScreen {

	public override void Start()
	{
		GameManager.instance.gui.TickerTape.ShowMessage(Message, TextSpeed);

		foreach (RocketBase b in GameManager.instance.PlayerTeam.Bases)
		{
			if (b.Nuked)
			{
				HelperArrow arrow = GameManager.instance.gui.SpawnHelpArrow();
				arrow.SetupDirection(b.transform);

				HelperArrow mirroredArrow = GameManager.instance.gui.SpawnHelpArrow();
				mirroredArrow.Offset = -mirroredArrow.Offset;
				mirroredArrow.SetupDirection(b.transform);


			}
		}

		Invoke("KillMe", SlideTime);
	}

	private void KillMe() 
	{ 
		Destroy(gameObject); 
	}

	private void Update()
	{

	}


}
