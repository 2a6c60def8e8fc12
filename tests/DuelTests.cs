// The duel (duel_select, GRAVITY_TENNIS), networked and on one device, and the achievements reported as one plays.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class DuelTests : GameTest
{
	// From the menu into the duel: the duel mode chosen, then Menu.Mission as the play button calls it.
	static GameManager Duel()
	{
		Start(5);
		Play("click DuelButton");
		((Menu)UnityEngine.Object.FindObjectOfType(typeof(Menu))).Mission();
		EngineHost.Run(1);
		Assert.Equal("duel_select", Application.loadedLevelName);
		return GameManager.instance;
	}

	// The middle silo of a team, as its screen point.
	static string Silo(int team) { return team == 0 ? "240,116" : "240,684"; }

	// Builds the middle silo of each team given (a tap), then drags from it toward the other side.
	static void Launch(params int[] teams)
	{
		foreach (int t in teams) Play("touch " + Silo(t));
		Play("wait 3");
		foreach (int t in teams) Play("touch " + Silo(t) + (t == 0 ? " 240,300" : " 240,500"));
	}

	static bool Cooling(int team) { return GameManager.instance.teams[team].GetComponentsInChildren<RocketBase>()[1].Cooling; }

	[Theory]
	[InlineData("connect", 0)]
	[InlineData("connect client", 1)]
	public void ASecondPlayerStartsANetworkedDuelWhoseRpcsRun(string connect, int player)
	{
		GameManager gm = Duel();
		Play(connect, "wait 1");
		Assert.True(gm.GameStarted);
		Assert.Equal(player, gm.PlayerID);
		Assert.Equal(1 - player, gm.EnemyID);
		// the client's level-loaded message makes the Instantiate script spawn its target over the network
		Assert.Equal(player == 1, GameObject.Find("RemotePlayer(Clone)") != null);

		// the silo is deployed and then cooled by RPC; the other side's silo does not take this player's touch
		Launch(0, 1);
		Assert.True(Cooling(player));
		Assert.False(Cooling(1 - player));
	}

	[Fact]
	public void OfflineEitherSidesSiloLaunches()
	{
		GameManager gm = Duel();
		// nothing is connected: the duel is started unnetworked, as its lost start choice would
		gm.StartGame(false);
		Play("wait 1");
		Launch(0, 1);
		Assert.True(Cooling(0) && Cooling(1));
		Assert.Equal(2, UnityEngine.Object.FindObjectsOfType(typeof(Rocket)).Cast<Rocket>().Count(r => r.gameObject.active && !r.Exploding));
	}

	[Theory]
	[InlineData(false, 1, "VICTORY!", "LEFT SIDE WINS!")]
	[InlineData(false, 0, "VICTORY!", "RIGHT SIDE WINS!")]
	[InlineData(true, 0, "DEFEAT!", "You Lose!!")]
	public void TheGameOverScreenNamesTheWinningSide(bool networked, int loser, string title, string winner)
	{
		GameManager gm = Duel();
		if (networked) Play("connect");
		else gm.StartGame(false);
		Play("wait 1");
		foreach (RocketBase b in gm.teams[loser].Bases) b.TryNuke();
		Play("wait 3.5");
		Assert.Equal(title, gm.gui.GameOverObject.GameOverText.Text);
		Assert.Equal(winner, gm.gui.GameOverObject.WinnerText.Text);
	}

	[Fact]
	public void ChoosingTheDuelSaysItNeedsASecondPlayerForTwoSeconds()
	{
		Start(5);
		Assert.Contains("Duels need a second player", Play("click DuelButton", "wait 1.9", "screen"));
		Assert.DoesNotContain("Duels need a second player", Play("wait 0.2", "screen"));
	}

	[Fact]
	public void PlayingFirstBoostingTeleportingAndFastForwardingReportTheirAchievements()
	{
		Start(8);
		// a first play goes through the first mission's dialogue into its level
		Play("click PlayButton", "wait 6.5");
		CoreGame.Instance.GameData.MarkAllTutorials(true);
		CoreGame.Instance.GameData.AddPurchase(EPurchaseID.MISSILE_3);
		CoreGame.Instance.LevelManager.LoadLevel("level_2", "mission_destroy_defenses");
		Until(() => Application.loadedLevelName == "level_2" && GameManager.instance.gui.Info.Moving && Time.timeScale == 0);
		Play("wait 2", "touch 240,400");
		Until(() => GameManager.instance.TutorialAvailable);
		// a missile, then a teleporter, launched and each tapped from afar (the last launched takes the tap)
		Play("wait 0.5", "touch 240,116", "wait 2.5", "touch 240,116 240,300 200,500", "touch 460,450",
			"click TeleporterButton", "touch 415,116", "wait 4", "touch 415,116 415,300 300,500", "touch 460,450", "click FastButton");
		Assert.Contains("achievements: CLICKED_PLAY 100%, BOOSTED 100%, TELEPORTED 100%, FAST_FORWARDED 100%", Play("screen"));
	}

	static void Until(Func<bool> done)
	{
		for (int i = 0; i < 1800 && !done(); i++)
			EngineHost.Frame();
		Assert.True(done());
	}
}
