/*
 * Runs the end-of-game sequence. GameEnded locks input, decides the outcome and plays explosions
 * through NiceGameFinishStuff. After three seconds it brings in the buttons and overlay. In
 * defense mode it then fills in the score, rewards and credits; otherwise it shows which side won.
 * Callers can watch FinishedTransition, which turns true only at the end of the sequence.
 * EnableTouches hands input back afterwards.
 */
using UnityEngine;
using System.Collections;

public class GameOverScreen : MonoBehaviour
{
	public float ScrapConversionRatio = 0.1f;
	public int RewardPerKill  = 50;

	public SpriteText GameOverText;
	public SpriteText WinnerText;
	public SpriteText CreditsText;
	public SpriteText ScoreText;
	public SpriteText ContinueButtonText;
	public Transform ReplayButton;

	AnimateButton[] buttons;

	float transitionTime;

	public float TransitionTime{ get{ return transitionTime;} }
	[HideInInspector]
	public bool Victory = false;
	[HideInInspector]
	public bool FinishedTransition = false;

	// Use this for initialization
	void Start () 
	{
		buttons = gameObject.GetComponentsInChildren<AnimateButton>();
		foreach(AnimateButton button in buttons)
		{
			// transitionTime becomes the longest transition time among the child buttons.
			if(button.TransitionTime > transitionTime)
				transitionTime = button.TransitionTime;
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

	public void NiceGameFinishStuff(bool win)
	{
		// Spawn explosions over all targets.. 
		Team targetTeam = null;
		// On a win, every barrier explodes and the enemy team (teams[1]) is the target; on a loss,
		// the target is the player's own team.
		if(win)
		{
			Barrier[] barriers = (Barrier[])FindObjectsOfType(typeof(Barrier));
			foreach(Barrier b in barriers)
			{
				StartCoroutine(b.Explode());
			}

			if(GameManager.instance.teams.Length > 1)
				targetTeam = GameManager.instance.teams[1];
		}
		else
		{
			targetTeam = GameManager.instance.PlayerTeam;
		}

		if(targetTeam != null)
		{
			SpecialBase[] specials = (SpecialBase[])FindObjectsOfType(typeof(SpecialBase));
			foreach(SpecialBase b in specials)
			{
				StartCoroutine(b.Explode());
			}
			for(int j = 0; j < targetTeam.Bases.Count; j++)
			{
				StartCoroutine(ExplodeBase(targetTeam.Bases[j]));
			}
		}
		Missile[] missiles = (Missile[])FindObjectsOfType(typeof(Missile));
		foreach(Missile m in missiles)
		{
			int playerID = GameManager.instance.PlayerID;
			// Only the losing side's missiles explode: the player's missiles on a loss, and
			// everyone else's missiles on a win.
			if( (m.TeamID == playerID && !win) || (m.TeamID != playerID && win))
			{
				m.Explode(false);
			}
		}

	}

	/// <summary>
	/// Two explosions happen at random delays of up to a second each. After them, the base's parent
	/// object is deactivated.
	/// </summary>
	IEnumerator ExplodeBase(RocketBase b)
	{
		yield return new WaitForSeconds(UnityEngine.Random.Range(0f,1f));
		GameManager.instance.Effects.SpawnExplosion(b.transform);
		yield return new WaitForSeconds(UnityEngine.Random.Range(0f,1f));
		GameManager.instance.Effects.SpawnExplosion(b.transform);
		b.transform.parent.gameObject.SetActiveRecursively(false);
	}

	/// <summary>
	/// This undoes the input lock that GameEnded sets at its start.
	/// </summary>
	public void EnableTouches()
	{
		GameManager.instance.StopShake();
		TouchManager.Instance.Disabled = false;
		UIManager.instance.blockInput = false;
	}

	/// <summary>
	/// The method sets time scale to 1 first, so the waits and animations below run at normal
	/// speed.
	/// </summary>
	public IEnumerator GameEnded(Team winner)
	{
		FinishedTransition = false;
		TouchManager.Instance.Disabled = true;
		UIManager.instance.blockInput = true;
		GameManager.instance.TimeStuff.SelectTimeScale(1f);
		gameObject.SetActiveRecursively(true);

		Team enemyTeam = null;
		Team playerTeam = GameManager.instance.PlayerTeam;

		bool challengeMode = false;
		bool victory = true;

		if(GameManager.instance.GameMode == EGameMode.DEFENSE)
		{
			if(GameManager.instance.teams.Length > 1)
				enemyTeam = GameManager.instance.teams[1];

			victory = (winner != null && winner.TeamId == playerTeam.TeamId);

			//Challenge modes are always wins
			PhaseManager phaser = (PhaseManager)FindObjectOfType(typeof(PhaseManager));
			// A survival phase set to always win counts as a victory for the player, whatever
			// winner was passed in.
			if(phaser != null && phaser.SurvivalMode && phaser.AlwaysWin)
			{
				victory = true;
				challengeMode = true;
				winner = playerTeam;
			}

			//Only bother with the replay button on defense loss
			if(victory)
				ReplayButton.gameObject.SetActiveRecursively(false);
		}

		// In challenge mode this passes false, so the explosions target the player's own bases and
		// missiles even though the screen shows a victory.
		NiceGameFinishStuff(challengeMode ? false : victory);

		GameManager.instance.PhaseManager.GameEnding();

		yield return new WaitForSeconds(3f);

		GameManager.instance.gui.Info.ForceInterrupt(null);

		foreach(AnimateButton button in gameObject.GetComponentsInChildren<AnimateButton>()) 
		{
			button.BringIn();
			if(button.TransitionTime > transitionTime)
				transitionTime = button.TransitionTime;

		}

		GameManager.instance.StopShake();
		GameManager.instance.gui.SetScreenColour(new Color(0f,0f,0f, 0.75f));
		GameManager.instance.gui.OverlayActive(true);

		if(GameManager.instance.GameMode == EGameMode.DEFENSE)
		{
			int credits = 0;
			// Credits are kills times RewardPerKill plus converted scrap. For example, 12 kills at
			// 50 each plus 1000 scrap at 0.1 gives 700. A defeat grants 0 credits.
			if(victory)
			{
				//Enemy killed Credits
				credits = playerTeam.KillCount * RewardPerKill ;
				Victory = true;
				GameOverText.Text = challengeMode ? "SURVIVAL" : "VICTORY!";

				//Scoring
				int score = GameManager.instance.gui.ScoreBoard.CalculateFinalScore();
				string displayScore = "Total Score: "+score.ToString();
				if(CoreGame.Instance.LevelManager.UpdateHiscore(score))
				{
					displayScore += "\nNEW HIGH SCORE!!";
				}
				else
				{
					int hiscore = CoreGame.Instance.LevelManager.CurrentHiscore;
					displayScore += "\nHigh Score: "+hiscore;
				}
				//Rewards
				CompletionRewards rewards  = (CompletionRewards)FindObjectOfType(typeof(CompletionRewards));
				if(rewards != null)
				{
					foreach(EPurchaseID id in rewards.Rewards)
					{
						bool purchased = CoreGame.Instance.CheckPurchase(id);
						// A reward is listed if it is not yet owned, or if its id value is above
						// 9, in which case it is listed even when owned.
						if(!purchased || (int)id > 9)
						{
							displayScore += "\n[#FF0000]REWARD: "+GameManager.instance.unitManager.UnitName(id);
						}
					}
					bool giveCredits = false;
					if(CoreGame.Instance.LevelManager.CurrentLevelDetail != null)
					{
						// The credit bonus is paid only when the mission's recorded progress
						// equals the current mission index.
						giveCredits = CoreGame.Instance.LevelManager.CurrentLevelDetail.CurrentMissionProgress == CoreGame.Instance.LevelManager.CurrentMissionIndex;
						if(giveCredits && rewards.CreditsReward > 0)
						{
							displayScore += "\n[#FF0000]CASH BONUS: "+rewards.CreditsReward;
						}
					}
					// Apply adds every listed purchase no matter what was displayed. Credits are
					// added only when giveCredits is true.
					rewards.Apply(giveCredits);
				}

				//Summary
				if(GameManager.instance.gui.TimerBox.UsingCounter)
				{
					int timeSurvived = GameManager.instance.gui.TimerBox.GetCounter;
					// For example, 125 seconds survived is shown as 02:05.
					int displaySeconds = (timeSurvived % 60);
					int displayMinutes = (timeSurvived / 60) ;

					string displayText = string.Format("{0:00}:{1:00}", displayMinutes, displaySeconds);

					displayScore += "\n[#FFFFFF]Survival Time: "+displayText;
				}

				ScoreText.Text = displayScore;

				//Remaining scrap gets converted too
				float scrap = playerTeam.fundsManager.Funds;
				credits +=(int)(scrap * ScrapConversionRatio);
			}
			else
			{
				GameOverText.Text = "DEFEAT!";
				ContinueButtonText.Text = "QUIT";
				ScoreText.gameObject.SetActiveRecursively(false);
			}
			CreditsText.Text = credits.ToString();

			CoreGame.Instance.AddCredits(credits);

		}
		else
		{

			//Hide the defense stuff
			ScoreText.gameObject.SetActiveRecursively(false);
			CreditsText.gameObject.SetActiveRecursively(false);

			if(Network.peerType == NetworkPeerType.Disconnected)
			{
				GameOverText.Text = "VICTORY!";
				if(winner != null)
				{
					// Offline, a winner whose TeamId is above 0 is shown as the right side;
					// otherwise it is the left side.
					string name = winner.TeamId > 0 ? "RIGHT" : "LEFT";
					WinnerText.Text = name + " SIDE WINS!";
				}
				else
					WinnerText.Text = "UNKNOWN PLAYER WINS!";
			}
			else
			{
				if(winner != null)
				{
					// Online, the winner's TeamId is compared with this peer's PlayerID.
					victory = (winner.TeamId == GameManager.instance.PlayerID);
					GameOverText.Text = victory ? "VICTORY!" : "DEFEAT!";
					if(victory)
						WinnerText.Text = "You Win!!";
					else
						WinnerText.Text = "You Lose!!";
				}
				else
					WinnerText.Text = "UNKNOWN PLAYER WINS!";
			}

		}
		WinnerText.gameObject.active = true;

		FinishedTransition = true;
	}

}
