/*
 * Resets the nuke flags, shows its message, points arrows at the player's MISSILE_5 missiles and
 * can pause the game. It ends after SlideTime or once NukeUsed turns true, resuming play if
 * StopGame paused it.
 */
using UnityEngine;

public class NukeTutorialScreen : TutorialScreen {
	

	public Vector3 ArrowOffset = Vector3.zero;
	
	public SpriteText MessageText;

	public override void Start()
	{
		// Both flags are cleared first so an earlier use cannot satisfy the check in Update on the
		// first frame.
		GameManager.instance.TapUsed[(int)EPurchaseID.MISSILE_5]= false;
		GameManager.instance.NukeUsed = false;

		if(MessageText != null)
			MessageText.Text = Message;
		else
			GameManager.instance.gui.TickerTape.ShowMessage(Message, TextSpeed);

		Missile[] missiles = (Missile[])FindObjectsOfType(typeof(Missile));
		foreach(Missile m in missiles)
		{
			if(m.TeamID == GameManager.instance.PlayerID && m.PuchaseID == EPurchaseID.MISSILE_5)
			{
				HelperArrow arrow = GameManager.instance.gui.SpawnHelpArrow();
				arrow.Offset = ArrowOffset;
				arrow.SetupDirection(m.transform);
				// The arrows are parented to this object so they are destroyed along with it.
				arrow.transform.parent = transform;
			}
		}

		if(StopGame)
			GameManager.instance.TimeStuff.PauseGame();

		Invoke("KillMe", SlideTime);
		base.Start();
	}

	private void KillMe() 
	{ 
		if(StopGame)
		{
			Debug.Log("NUKE TUTE RESUME");
			GameManager.instance.TimeStuff.ResumeGame();
		}

		Destroy(gameObject); 
	}

	private void Update()
	{
		if(GameManager.instance.NukeUsed)
		{
			ShouldReturnControl = true;
			if(MessageText == null)
				GameManager.instance.gui.TickerTape.RemoveMessage();

			CancelInvoke("KillMe");
			KillMe();
		}
    }
}
