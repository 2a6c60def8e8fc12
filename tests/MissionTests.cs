// Every mission type's rules, the game over screen, continue and replay: each mission loaded as the level select loads it.
using System;
using System.Reflection;
using UnityEngine;
using Xunit;

public class MissionTests : GameTest
{
	// Loads a region's mission as the level select does (tutorials off, as the options toggle sets them).
	static GameManager Begin(int region, int mission, Action setUp = null)
	{
		Start();
		CoreGame.Instance.GameData.MarkAllTutorials(true);
		CoreGame.Instance.LevelManager.LoadLevel(region, mission);
		return Started(setUp);
	}

	// Frames until the game has started and the briefing has gone; setUp runs once the mission scene is in, before the start.
	static GameManager Started(Action setUp = null)
	{
		for (int i = 0; i < 400; i++)
		{
			EngineHost.Frame(0.1f);
			if (setUp != null && Find<Mission>() != null) { setUp(); setUp = null; }
			GameManager g = GameManager.instance;
			if (g != null && g.GameStarted && g.CurrentMission.Status == EMissionStatus.ACTIVE && !g.gui.Info.gameObject.active) return g;
		}
		throw new Exception("no mission started in " + Application.loadedLevelName);
	}

	static T Find<T>() where T : UnityEngine.Object
	{
		return (T)UnityEngine.Object.FindObjectOfType(typeof(T));
	}

	static void Wait(float seconds)
	{
		for (float t = 0; t < seconds; t += 0.1f) EngineHost.Frame(0.1f);
	}

	// Does that five times a second until the game is over, then waits for the game over screen; returns what is shown.
	static string PlayOut(Action each)
	{
		for (int i = 0; i < 750 && !GameManager.instance.GameEnded; i++) { each(); Wait(0.2f); }
		Wait(4);
		return Play("screen");
	}

	// The player's interceptors: each enemy missile past the middle of the field (or the line given) is hit.
	static void Intercept(GameManager g, float line = 0)
	{
		foreach (Missile m in UnityEngine.Object.FindObjectsOfType(typeof(Missile)))
			if (m.TeamID != g.PlayerID && !(m is Barrier) && m.transform.position.x < line && m.Explode(false))
				g.PlayerTeam.KilledUnit(m, false);
	}

	// Enemy hits on every silo of the team that can be hit.
	static void Nuke(Team t)
	{
		foreach (RocketBase b in t.GetComponentsInChildren<RocketBase>())
			if (b.CanNuke(1 - t.TeamId, false)) b.TryNuke();
	}

	static void Tap(Component c)
	{
		Vector3 p = Camera.main.WorldToScreenPoint(c.transform.position);
		Play("touch " + (int)p.x + "," + (int)p.y);
	}

	// What wins the current mission: its own goal, else beating the attack.
	static void Win(GameManager g)
	{
		Mission m = g.CurrentMission;
		if (m is DestroyDefensesMission)
		{
			foreach (Barrier b in UnityEngine.Object.FindObjectsOfType(typeof(Barrier))) b.Impacted();
		}
		else if (m is DestroyEnemyBasesMission) Nuke(g.EnemyTeam);
		else if (m is BuildAllBasesMission || m is RepairBasesMission)
		{
			foreach (RocketBase b in g.PlayerTeam.GetComponentsInChildren<RocketBase>())
				if (!b.Building && (b.Nuked || !b.Deployed)) Tap(b);
		}
		else Intercept(g);
	}

	[Theory]
	[InlineData(1, 0, true)] // DestroyDefenses: the enemy barriers fall
	[InlineData(1, 1, true)] // DestroyEnemyBases: the enemy silos fall
	[InlineData(1, 4, true)] // BuildAllBases: a launcher on every silo
	[InlineData(0, 4, true)] // RepairBases: the ruined silo repaired
	[InlineData(0, 1, true)] // SurviveTime: the clock runs down
	[InlineData(0, 2, true)] // SurviveWaves: three waves wiped out
	[InlineData(0, 3, true)] // KillUnits: ten interceptions
	[InlineData(2, 1, true)] // DefendSupplyPlane: the plane gets through
	[InlineData(2, 0, false)] // SurviveAll (as any mission): the whole attack wiped out
	public void MissionSucceedsOnItsRule(int region, int mission, bool beforeTheAttackEnds)
	{
		GameManager g = Begin(region, mission);
		Mission m = g.CurrentMission;
		int units = g.UnitCount;
		string screen = PlayOut(() => Win(g));
		Assert.Contains("GameOverText: VICTORY!", screen);
		Assert.NotEqual(EMissionStatus.FAILED, m.Status);
		Assert.Equal(beforeTheAttackEnds, g.PlayerTeam.KillCount < units);
	}

	// Waves shot down as they launch, a wave of two kinds of missile among them, count as survived.
	[Fact]
	public void WavesShotDownWhileStillLaunchingCountAsSurvived()
	{
		GameManager g = Begin(0, 2);
		int units = g.UnitCount;
		Assert.Contains("GameOverText: VICTORY!", PlayOut(() => Intercept(g, 1000)));
		Assert.True(g.PlayerTeam.KillCount < units);
	}

	// An attack fired from the enemy's silos, its waves larger than the silos, comes in whole.
	[Fact]
	public void AttackFromTheEnemySilosComesInWhole()
	{
		GameManager g = Begin(2, 0, () => Find<PhaseManager>().ControlTeam = GameObject.Find("EnemyTeam").GetComponent<Team>());
		Assert.Contains("GameOverText: VICTORY!", PlayOut(() => Intercept(g)));
	}

	// A wave skipped once the countdown to it has run out still comes, and the waves go on.
	[Fact]
	public void WaveSkippedAfterTheCountdownRanOutComes()
	{
		GameManager g = Begin(0, 0);
		Func<string> label = () => g.gui.Player1.WaveLabel.Text;
		for (int i = 0; i < 800 && !(label() == "2 of 4" && g.gui.Player1.CountdownText.Text == "--"); i++) { Intercept(g); Play("wait 0.05"); }
		Play("click SkipWaveButton");
		for (int i = 0; i < 100 && label() == "2 of 4"; i++) { Intercept(g); Wait(0.1f); }
		Assert.Equal("3 of 4", label());
	}

	[Theory]
	[InlineData(0, 0)] // DefendBase: the base it guards falls
	[InlineData(1, 2)] // PreventPassing: five missiles get through
	[InlineData(1, 5)] // MaxTime: the time limit runs out
	[InlineData(2, 1)] // DefendSupplyPlane: the plane is shot down
	public void MissionFailsOnItsRule(int region, int mission)
	{
		GameManager g = Begin(region, mission);
		Mission m = g.CurrentMission;
		string screen = PlayOut(() =>
		{
			if (m is DefendBaseMission)
			{
				foreach (RocketBase b in g.PlayerTeam.GetComponentsInChildren<RocketBase>())
					if (b.ParentTile.SpecialBase) b.TryNuke();
			}
			else if (m is PreventPassingMission)
			{
				foreach (Missile r in UnityEngine.Object.FindObjectsOfType(typeof(Missile)))
					if (r.TeamID != g.PlayerID && !(r is Barrier)) r.transform.position = Find<PassingTigger>().transform.position;
			}
			else if (m is DefendSupplyPlaneMission) { if (g.ActiveSupplyPlane != null) g.ActiveSupplyPlane.Explode(); }
			else Intercept(g);
		});
		Assert.Equal(EMissionStatus.FAILED, m.Status);
		Assert.Contains("GameOverText: DEFEAT!", screen);
		Assert.True(g.PlayerTeam.ActiveBaseCount > 0);
	}

	[Fact]
	public void NextMissionTakesOverWithItsBriefingAndTheLastEndsTheGame()
	{
		Mission next = null;
		GameManager g = Begin(1, 4, () =>
		{
			next = new GameObject("NextMission").AddComponent<Mission>();
			next.MissionTitle = "Hold On";
			next.MissionBrief = "Beat the attack.";
			Find<BuildAllBasesMission>().NextMission = next;
		});
		for (int i = 0; i < 10 && g.CurrentMission != next; i++) { Win(g); Wait(1); }
		Assert.Equal(EMissionStatus.ACTIVE, next.Status);
		Assert.False(g.GameEnded);
		Assert.Contains("InfoTitle: Foothold: / Complete!", Play("screen"));
		Wait(6);
		string briefing = Play("screen");
		Assert.Contains("InfoTitle: NEW MISSION!", briefing);
		Assert.Contains("InfoMessage: Beat the attack.", briefing);
		string screen = PlayOut(() => Win(g));
		Assert.Equal(EMissionStatus.SUCCESS, next.Status);
		Assert.Contains("GameOverText: VICTORY!", screen);
	}

	[Fact]
	public void VictoryShowsScoreRewardsAndPaysCredits()
	{
		GameManager g = Begin(1, 0);
		Team player = g.PlayerTeam;
		string screen = PlayOut(() => { Intercept(g); if (player.KillCount > 0) Win(g); });
		int score = g.gui.ScoreBoard.CalculateFinalScore();
		int earned = player.KillCount * 50 + (int)(player.fundsManager.Funds * 0.1f);
		Assert.Contains("Total Score: " + score + " / NEW HIGH SCORE!! / [#FF0000]REWARD: Splitter Missile / [#FF0000]CASH BONUS: 250", screen);
		Assert.Contains("CreditsEarnedText: " + earned, screen);
		Assert.Equal(earned + 250, CoreGame.Instance.GameData.Credits);
		Assert.True(CoreGame.Instance.CheckPurchase(EPurchaseID.MISSILE_2));

		// again, without the kills: the standing high score, and no reward for what is owned
		CoreGame.Instance.LevelManager.LoadLevel(1, 0);
		g = Started();
		screen = PlayOut(() => Win(g));
		Assert.Contains("High Score: " + score + " / ", screen);
		Assert.DoesNotContain("REWARD", screen);
	}

	// The Frontier's challenge: endless rounds, each growing its wave for its next turn, or shrinking it while the
	// energy orb is spent; it ends when the bases fall, as a survival with the time survived.
	[Fact]
	public void ChallengeRoundsGrowOrShrinkWithTheOrbUntilTheBasesFall()
	{
		GameManager g = Begin(2, 2);
		float launched = Time.time, end = 0;
		Func<int, int> enemies = i => g.PhaseManager.Waves[i].Wave.UnitsToLaunch[0].Count;
		Action<int> round = n =>
		{
			for (int i = 0; i < 150 && g.gui.Player1.WaveLabel.Text != "Wave " + n; i++) { Intercept(g); Wait(0.2f); }
			Assert.Equal("Wave " + n, g.gui.Player1.WaveLabel.Text);
		};
		round(2);
		Wait(6);
		int third = enemies(2), fourth = enemies(3);
		Play("click EnergyOrb");
		round(3);
		Assert.Equal(third - 1, enemies(2));
		round(4);
		Assert.Equal(fourth + 1, enemies(3));
		// A skipped wave starts the next round at once; the counter goes on, the time survived counts from the launch.
		int before = g.gui.TimerBox.GetCounter;
		Play("click SkipWaveButton");
		round(5);
		Assert.True(g.gui.TimerBox.GetCounter >= before);
		string screen = PlayOut(() => { Nuke(g.PlayerTeam); end = Time.time; });
		int t = g.gui.TimerBox.GetCounter;
		Assert.True(t >= (int)(end - launched));
		Assert.Contains("GameOverText: SURVIVAL", screen);
		Assert.Contains(string.Format("Survival Time: {0:00}:{1:00}", t / 60, t % 60), screen);
	}

	[Fact]
	public void DefeatOffersQuitAndReplayPlaysTheMissionAgain()
	{
		GameManager g = Begin(1, 1);
		string screen = PlayOut(() => Nuke(g.PlayerTeam));
		Assert.Contains("GameOverText: DEFEAT!", screen);
		Assert.Contains("ContinueButtonText: QUIT", screen);
		Assert.Contains("CreditsEarnedText: 0", screen);
		Assert.DoesNotContain("Total Score", screen);
		Play("click ReplayButton");
		GameManager again = Started();
		Assert.NotSame(g, again);
		Assert.IsType<DestroyEnemyBasesMission>(again.CurrentMission);
	}

	// The repair mission played again leaves no listener of its last game behind.
	[Fact]
	public void RepairMissionPlayedAgainLeavesNoListenerBehind()
	{
		GameManager g = Begin(0, 4);
		PlayOut(() => Win(g));
		CoreGame.Instance.LevelManager.LoadLevel(0, 4);
		Started();
		Delegate repaired = (Delegate)typeof(RocketBase).GetField("RepairedBaseEvent", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
		Assert.DoesNotContain(repaired.GetInvocationList(), h => (UnityEngine.Object)h.Target == null);
	}

	[Theory]
	[InlineData(1, 2, 2, 4, "BuildAllBasesMission")] // the next mission, past one not available yet
	[InlineData(0, 4, 4, 5, "level_select")] // the region's last mission
	[InlineData(0, 4, 0, 0, "level_select")] // a mission behind the progress, played again
	public void ContinueAdvancesProgressAndLoadsTheNextMission(int region, int mission, int progress, int next, string loaded)
	{
		LevelDetail level = null;
		GameManager g = Begin(region, mission, () => (level = CoreGame.Instance.LevelManager.Data.Levels[region]).SetCurrentMission(progress));
		PlayOut(() => Win(g));
		Play("click ContinueButton");
		Wait(3);
		Assert.Equal(next, level.CurrentMissionProgress);
		Mission m = Find<Mission>();
		Assert.Equal(loaded, m != null ? m.GetType().Name : Application.loadedLevelName);
	}
}
