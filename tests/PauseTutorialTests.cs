// Pause menu and context help, wave skip and fast-forward, and the tutorials, in the levels as a player meets them.
using System;
using UnityEngine;
using Xunit;

public class PauseTutorialTests : GameTest
{
	// Starts a region's mission as the level select does, a tap closing its brief, and plays until play runs.
	static void Enter(string level, string mission)
	{
		CoreGame.Instance.LevelManager.LoadLevel(level, mission);
		Until(() => Application.loadedLevelName == level && GameManager.instance != null && GameManager.instance.gui.Info.Moving && Time.timeScale == 0);
		EngineHost.Run(2);
		Play("touch 240,400");
		Until(() => GameManager.instance.TutorialAvailable);
	}

	// A player past the first region's tutorial.
	static void EnterAfterTutorial(string level, string mission)
	{
		Start();
		CoreGame.Instance.GameData.TutorialComplete(SaveGameData.ETutorial.LEVEL_1, true);
		Enter(level, mission);
	}

	static void Until(Func<bool> done)
	{
		for (int i = 0; i < 1800 && !done(); i++)
			EngineHost.Frame();
		Assert.True(done());
	}

	static T[] All<T>() where T : UnityEngine.Object
	{
		return (T[])UnityEngine.Object.FindObjectsOfType(typeof(T));
	}

	static int ArrowsAt(string target)
	{
		return Array.FindAll(All<HelperArrow>(), a => a.Target != null && a.Target.name == target).Length;
	}

	static Vector3 OnScreen(Component c)
	{
		return Camera.main.WorldToScreenPoint(c.transform.position);
	}

	[Fact]
	public void PauseButtonPausesOnceItsMenuIsInAndResumesAtTheScaleItLeft()
	{
		EnterAfterTutorial("level_1", "mission_defend_base");
		PauseMenu menu = GameManager.instance.gui.PauseMenu;
		Play("click FastButton", "click PauseButton");
		Assert.True(menu.gameObject.active && menu.Moving && TouchManager.Instance.Disabled);
		Assert.Equal(2f, Time.timeScale);
		EngineHost.Run(1);
		Assert.Equal(0f, Time.timeScale);
		Play("click PauseButton", "wait 1");
		Assert.Equal(2f, Time.timeScale);
		Assert.False(menu.gameObject.active || TouchManager.Instance.Disabled);
	}

	[Fact]
	public void ContextHelpPutsAButtonOverEachSiloThatShowsItsHelp()
	{
		EnterAfterTutorial("level_1", "mission_defend_base");
		Play("click PauseButton", "wait 1", "click HelpButton");
		ContextHelpButton[] help = All<ContextHelpButton>();
		RocketBase[] silos = All<RocketBase>();
		Assert.Equal(silos.Length, help.Length);
		Assert.All(silos, s => Assert.Contains(help, h => (Vector2)h.transform.position == (Vector2)s.transform.position));
		Assert.Contains("HelpTitle: SILO", Play("click ContextHelpButton(Clone)", "screen"));
		// closing the help ends the pause
		Play("click CloseHelpButton", "wait 1");
		Assert.Empty(All<ContextHelpButton>());
		Assert.Empty(All<TextBox>());
		Assert.False(GameManager.instance.gui.PauseMenu.gameObject.active);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void SkipWaveStartsTheNextWaveAtOnce()
	{
		EnterAfterTutorial("level_1", "mission_defend_base");
		Assert.DoesNotContain("missiles:", Play("wait 0.3", "screen"));
		Assert.Contains("missiles:", Play("click SkipWaveButton", "wait 0.3", "screen"));
	}

	[Fact]
	public void ThreeFingersSwipedUpSetTheTimeScaleAndItsMultiplier()
	{
		EnterAfterTutorial("level_1", "mission_defend_base");
		Play("touch 200,400 200,450 + 240,400 240,450 + 280,400 280,450");
		// 50 pixels on a 480-wide screen are two steps up: 2^2
		Assert.Equal(4f, Time.timeScale);
		Assert.Contains("MultiplierText: 4x", Play("screen"));
	}

	[Fact]
	public void Region1TutorialPausesBlocksAndPointsThroughItsSlidesThenIsSaved()
	{
		Start();
		Enter("level_1", "mission_defend_base");
		EngineHost.Run(0.05f);
		Assert.Single(All<BuildTutorialScreen>());
		Assert.Equal(3, ArrowsAt("Silo"));
		Assert.True(Time.timeScale == 0 && TouchManager.Instance.Disabled && UIManager.instance.blockInput);
		EngineHost.Run(5);
		Assert.Single(All<LaunchTutorialScreen>());
		Assert.Equal(2, ArrowsAt("BaseTarget"));
		EngineHost.Run(1.5f);
		Assert.True(Time.timeScale == 1 && !TouchManager.Instance.Disabled && !UIManager.instance.blockInput);
		Assert.Empty(All<TutorialScreen>());
		Play("quit");
		EngineHost.Reset();
		EngineHost.PersistentDataPath = DataPath;
		Scenes.RegisterAll();
		Start();
		Assert.True(CoreGame.Instance.GameData.TutorialComplete(SaveGameData.ETutorial.LEVEL_1));
	}

	[Fact]
	public void TutorialsTurnedOffInTheOptionsDoNotStart()
	{
		Start(4);
		Play("click OptionsButton", "wait 1.5", "click TutorialButton");
		Enter("level_1", "mission_defend_base");
		EngineHost.Run(1);
		Assert.Equal(1f, Time.timeScale);
		Assert.Empty(All<TutorialScreen>());
	}

	// A returning player's third launch with no missile tapped: arrows on the missile until a tap after
	// the slide's least time.
	[Fact]
	public void LaunchingWithoutTappingShowsTheTapSlideUntilATap()
	{
		Start();
		CoreGame.Instance.GameData.MarkAllTutorials(true);
		CoreGame.Instance.GameData.WasUsed(EPurchaseID.NONE);
		CoreGame.Instance.GameData.WasUsed(EPurchaseID.NONE);
		Enter("level_1", "mission_defend_base");
		Play("touch 415,116", "wait 2.5", "touch 415,116 415,300 300,500", "wait 0.6");
		Assert.Single(All<TapTutorialScreen>());
		Rocket mine = Array.Find(All<Rocket>(), r => r.TeamID == 0 && r.gameObject.active);
		Assert.All(All<HelperArrow>(), a => Assert.Equal(mine.transform, a.Target));
		EngineHost.Run(2.5f);
		Assert.Single(All<TapTutorialScreen>());
		Play("touch 100,600");
		Assert.Empty(All<TapTutorialScreen>());
	}

	// The slides that come on their own: an enemy missile crossing mid-field before any launch, the
	// waves mission's time hint, a mission's own timed slide (it stops the game), the defences' barriers.
	[Theory]
	[InlineData("level_1", "mission_defend_base", "BaseTarget", 2, false)]
	[InlineData("level_1", "mission_survive_waves", "FastButtonTarget", 1, false)]
	[InlineData("level_2", "mission_prevent_passing", "PassingPoint", 3, true)]
	[InlineData("level_2", "mission_destroy_defenses", "Barrier", 2, false)]
	public void SlidesComeOnTheirEventsPointingAtTheirTargets(string level, string mission, string target, int arrows, bool stops)
	{
		EnterAfterTutorial(level, mission);
		Until(() => ArrowsAt(target) == arrows);
		Assert.Equal(stops, Time.timeScale == 0 && TouchManager.Instance.Disabled);
	}

	// The first launch of a bought missile points at it until it is tapped.
	[Theory]
	[InlineData(EPurchaseID.MISSILE_2, "SplitterButton", 2)]
	[InlineData(EPurchaseID.MISSILE_3, "TeleporterButton", 2)]
	[InlineData(EPurchaseID.MISSILE_5, "BigBoyButton", 1)]
	public void FirstLaunchOfABoughtMissileShowsItsSlideUntilItIsTapped(EPurchaseID unit, string button, int arrows)
	{
		Start();
		CoreGame.Instance.GameData.AddPurchase(unit);
		CoreGame.Instance.GameData.TutorialComplete(SaveGameData.ETutorial.LEVEL_1, true);
		Enter("level_2", "mission_destroy_defenses");
		Play("click " + button, "touch 415,116", "wait 4", "touch 415,116 415,300 300,500", "wait 1.2");
		Rocket mine = Array.Find(All<Rocket>(), r => r.TeamID == 0 && r.PuchaseID == unit && r.gameObject.active);
		Assert.Single(All<TutorialScreen>());
		Assert.Equal(arrows, ArrowsAt(mine.name));
		Vector3 p = OnScreen(mine);
		Play("touch " + (int)p.x + "," + (int)p.y);
		Assert.Empty(All<TutorialScreen>());
		if (unit != EPurchaseID.MISSILE_5) return;
		// the tapped BigBoy's blast takes out an enemy missile within its radius and leaves one beyond it
		EngineHost.Run(0.9f);
		Vector3 at = mine.transform.position, side = Vector3.Cross(mine.Direction, Vector3.forward).normalized;
		Rocket near = FeatureTests.Fire("EnemyMissile", at + side * 25, at + side * 25 + mine.Direction * 100);
		Rocket far = FeatureTests.Fire("EnemyMissile", at - side * 60, at - side * 60 + mine.Direction * 100);
		EngineHost.Run(0.4f);
		Assert.True(mine.Exploding && near.Exploding);
		Assert.False(far.Exploding);
	}

	[Fact]
	public void ALostSiloBringsTheRepairSlide()
	{
		EnterAfterTutorial("level_1", "mission_defend_base");
		CoreGame.Instance.GameData.TutorialComplete(SaveGameData.ETutorial.SUPPLY_PLANE, true);
		// the launch slide, the last before it, comes and goes
		Until(() => All<LaunchTutorialScreen>().Length == 1);
		Until(() => All<TutorialScreen>().Length == 0);
		GameManager.instance.PlayerTeam.Bases[0].TryNuke();
		EngineHost.Run(9);
		Assert.Empty(All<RepairTutorialScreen>());
		Until(() => All<RepairTutorialScreen>().Length == 1);
		EngineHost.Frame();
		// a pair of arrows on each destroyed silo: the one lost and the one the region starts with
		Assert.Equal(4, ArrowsAt("Silo"));
		// it stays its time, though the slide before it came long ago
		EngineHost.Run(1);
		Assert.Single(All<RepairTutorialScreen>());
	}

	// The first crate, dropped after the game is lost, shows no slide and still goes after its time.
	[Fact]
	public void ACrateDroppedAfterTheGameEndedStillGoes()
	{
		EnterAfterTutorial("level_1", "mission_defend_base");
		GameManager.instance.SupplyManager.CallForSupplies();
		foreach (RocketBase b in GameManager.instance.PlayerTeam.Bases) b.TryNuke();
		Until(() => GameManager.instance.GameEnded);
		Assert.Empty(All<Goodies>());
		Until(() => All<Goodies>().Length == 1);
		EngineHost.Run(11);
		Assert.Empty(All<Goodies>());
		Assert.Empty(All<TutorialScreen>());
	}

	// The last missile getting through while the next mission's banner is up still fails the passing mission.
	[Fact]
	public void TheLastMissileThroughUnderTheNextMissionsBannerFailsTheMission()
	{
		EnterAfterTutorial("level_2", "mission_prevent_passing");
		PreventPassingMission passing = All<PreventPassingMission>()[0];
		Vector3 gate = All<PassingTigger>()[0].transform.position;
		void Push()
		{
			foreach (Missile m in All<Missile>())
				if (m.TeamID != 0 && !(m is Barrier)) m.transform.position = gate;
		}
		Until(() => { Push(); return GameManager.instance.gui.LifeBar.LifeCountText.Text == "1"; });
		GameManager.instance.NextMission(new GameObject("NextMission").AddComponent<Mission>());
		Until(() => { Push(); return passing.Status == EMissionStatus.FAILED; });
		Assert.True(GameManager.instance.GameEnded);
	}

	[Fact]
	public void TheFirstSupplyPlaneIsMarkedOnceAndSaved()
	{
		Start();
		Enter("level_3", "mission_defend_supply_plane");
		Until(() => All<SupplyTutorialScreen>().Length == 1);
		EngineHost.Frame();
		Assert.True(Vector2.Distance(GameManager.instance.ActiveSupplyPlane.transform.position, GameObject.Find("SupplyMark").transform.position) < 1);
		Assert.True(CoreGame.Instance.GameData.TutorialComplete(SaveGameData.ETutorial.SUPPLY_PLANE));
	}
}
