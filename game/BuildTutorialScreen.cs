/*
 * Shows its message and points arrows at the player's undeployed bases on essential tiles. It
 * removes itself after SlideTime, or earlier, on the first frame BuiltBase is true.
 */
using UnityEngine;

public class BuildTutorialScreen : TutorialScreen {
	public Vector3 ArrowOffset = Vector3.zero;

	public override void Start()
	{
		// The flag is cleared first so an earlier build cannot end this screen on its first
		// Update.
		GameManager.instance.BuiltBase = false;
		GameManager.instance.gui.TickerTape.ShowMessage(Message, TextSpeed);

		foreach (RocketBase b in GameManager.instance.PlayerTeam.Bases)
		{
			if (!b.Deployed && b.ParentTile.EssentialBase)
			{
				HelperArrow arrow = GameManager.instance.gui.SpawnHelpArrow();
				arrow.SetupDirection(b.transform);
			}
		}

		Invoke("KillMe", SlideTime);
		base.Start();
	}

	private void KillMe() 
	{ 
		Destroy(gameObject); 
	}

	private void Update()
	{
		if(GameManager.instance.BuiltBase)
		{
			GameManager.instance.gui.TickerTape.RemoveMessage();
			CancelInvoke("KillMe");
			KillMe();
		}
	}

}
