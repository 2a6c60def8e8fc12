/*
 * Shows its message and puts two arrows on each player missile matching MatchUnit, or on every
 * player missile when MatchUnit is NONE. It can also block UI input and pause the game. It ends
 * when SlideTime passes, when maxTime real seconds elapse, or once the matched unit's TapUsed flag
 * is set. KillMe then undoes the pause and the input block.
 */
using UnityEngine;

public class TapTutorialScreen : TutorialScreen {

	public Vector3 ArrowOffset = Vector3.zero;
	public EPurchaseID MatchUnit = EPurchaseID.NONE;
	public SpriteText MessageText;
	private float maxTime = 10.0f;
	private float startTime;

	public override void Start()
	{
		// realtimeSinceStartup is unaffected by Time.timeScale, so the cap counts real seconds.
		startTime = Time.realtimeSinceStartup;
		if(MatchUnit != EPurchaseID.NONE)
		{
			GameManager.instance.TapUsed[(int)MatchUnit] = false;
		}
		if (MessageText == null)
		{
			GameManager.instance.gui.TickerTape.ShowMessage(Message, TextSpeed);
		}
		else
		{
			MessageText.Text = Message;
		}

		Missile[] missiles = (Missile[])FindObjectsOfType(typeof(Missile));
		foreach(Missile m in missiles)
		{
			if(m.TeamID == GameManager.instance.PlayerID)
			{
				if(m.PuchaseID == MatchUnit || MatchUnit == EPurchaseID.NONE)
				{
					HelperArrow arrow = GameManager.instance.gui.SpawnHelpArrow();
					arrow.Offset = ArrowOffset;
					arrow.SetupDirection(m.transform);
					arrow.transform.parent = transform;

					HelperArrow arrow2 = GameManager.instance.gui.SpawnHelpArrow();
					// At twice ArrowOffset, the second arrow lines up beyond the first along the
					// same direction.
					arrow2.Offset = ArrowOffset * 2;
					arrow2.SetupDirection(m.transform);
					arrow2.transform.parent = transform;
				}
			}
		}

		if(BlockUI)
			UIManager.instance.blockInput = true;
		
		if(StopGame)
			GameManager.instance.TimeStuff.PauseGame();

		Invoke("KillMe", SlideTime);
		base.Start();
	}

	private void KillMe() 
	{
        ShouldReturnControl = true;
		if(StopGame)
		{
			Debug.Log("TAP TUTE RESUME");
			GameManager.instance.TimeStuff.ResumeGame();
		}

		UIManager.instance.blockInput = false;
		Destroy(gameObject); 
	}

	private void Update()
	{
        // Started at 100 real seconds, this fires from just after 110 even if the tap never
        // happens; with NONE, only the time cap applies.
        if (startTime + maxTime < Time.realtimeSinceStartup || (MatchUnit != EPurchaseID.NONE && GameManager.instance.TapUsed[(int)MatchUnit]))
		{
			Debug.Log("TAP USED!!!");
			if(MessageText == null)
				GameManager.instance.gui.TickerTape.RemoveMessage();

			CancelInvoke("KillMe");
			KillMe();
		}
	}
}
