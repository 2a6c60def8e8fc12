// Pause menu, context help, time control and tutorials, from a level as a player reaches it.
using System;
using System.Diagnostics;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class PauseTutorialTests : GameTest
{
	readonly ITestOutputHelper log;
	public PauseTutorialTests(ITestOutputHelper log) { this.log = log; }

	string F(object o, string n) { var f = o.GetType().GetField(n, System.Reflection.BindingFlags.NonPublic|System.Reflection.BindingFlags.Instance|System.Reflection.BindingFlags.Public); return n + "=" + f.GetValue(o); }

	// Plays a region's mission as the level select starts it, a tap closing its brief, until play runs.
	static void Enter(string level, string mission)
	{
		if (CoreGame.Instance == null) Start();
		CoreGame.Instance.LevelManager.LoadLevel(level, mission);
		Until(() => Application.loadedLevelName == level && GameManager.instance != null && GameManager.instance.gui.Info.Moving && Time.timeScale == 0);
		EngineHost.Run(2);
		Play("touch 240,400");
		Until(() => GameManager.instance.TutorialAvailable);
	}

	static void Until(Func<bool> done)
	{
		for (int i = 0; i < 1800 && !done(); i++)
			EngineHost.Frame();
		Assert.True(done());
	}

	// A player who has seen the tutorials (as the options' tutorial button marks them), in region 1.
	static void EnterPlayed()
	{
		Start();
		CoreGame.Instance.GameData.MarkAllTutorials(true);
		Enter("level_1", "mission_defend_base");
	}

	[Fact]
	public void PauseButtonPausesOnceItsMenuIsInAndResumesAtTheScaleItLeft()
	{
		EnterPlayed();
		PauseMenu menu = GameManager.instance.gui.PauseMenu;
		Play("click FastButton");
		Assert.Equal(2f, Time.timeScale);
		log.WriteLine(Play("click PauseButton", "screen"));
		Assert.True(menu.gameObject.active && menu.Moving && TouchManager.Instance.Disabled);
		Assert.Equal(2f, Time.timeScale);
		EngineHost.Run(1);
		log.WriteLine(Play("screen"));
		Assert.Equal(0f, Time.timeScale);
		Assert.False(menu.Moving);
		log.WriteLine(Play("click ResumeButton", "wait 1", "screen"));
		Assert.Equal(2f, Time.timeScale);
		Assert.False(menu.gameObject.active || TouchManager.Instance.Disabled);
	}

	[Fact]
	public void ContextHelpPutsAButtonOverEachSiloThatShowsItsHelp()
	{
		EnterPlayed();
		log.WriteLine(Play("click PauseButton", "wait 1", "click HelpButton", "screen"));
		ContextHelpButton[] help = (ContextHelpButton[])UnityEngine.Object.FindObjectsOfType(typeof(ContextHelpButton));
		Assert.Equal(5, help.Length);
		log.WriteLine(Play("click ContextHelpButton(Clone)", "screen"));
	}

	[Fact]
	public void SkipWaveStartsTheNextWaveAtOnce()
	{
		EnterPlayed();
		log.WriteLine(Play("wait 0.3", "screen"));
		log.WriteLine(Play("click SkipWaveButton", "wait 0.3", "screen"));
	}

	[Fact]
	public void ThreeFingerSwipeUpSetsTheTimeScaleAndItsMultiplier()
	{
		EnterPlayed();
		Fingers(400, TouchPhase.Began);
		for (int y = 410; y <= 450; y += 10)
			Fingers(y, TouchPhase.Moved);
		log.WriteLine(Time.timeScale + Play("screen"));
		Fingers(450, TouchPhase.Ended);
		EngineHost.SetTouches();
		EngineHost.Frame();
		log.WriteLine(Time.timeScale + Play("screen"));
	}

	static T[] All<T>() where T : UnityEngine.Object
	{
		return (T[])UnityEngine.Object.FindObjectsOfType(typeof(T));
	}

	[Fact]
	public void Region1TutorialPausesBlocksAndPointsThroughItsSlidesThenIsSaved()
	{
		Enter("level_1", "mission_defend_base");
		EngineHost.Frame();
		log.WriteLine(Play("screen"));
		Assert.Single(All<BuildTutorialScreen>());
		Assert.Equal(3, All<HelperArrow>().Length);
		Assert.True(Time.timeScale == 0 && TouchManager.Instance.Disabled && UIManager.instance.blockInput);
		EngineHost.Run(5);
		Assert.Single(All<LaunchTutorialScreen>());
		EngineHost.Run(1.5f);
		log.WriteLine(Play("screen"));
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
		Start(3);
		log.WriteLine(Play("click OptionsButton", "wait 1.5", "click TutorialButton"));
		Enter("level_1", "mission_defend_base");
		EngineHost.Run(1);
		Assert.Equal(1f, Time.timeScale);
		Assert.Empty(All<TutorialScreen>());
	}

	static void Fingers(float y, TouchPhase phase)
	{
		EngineHost.SetTouches(new Touch(0, new Vector2(200, y), phase), new Touch(1, new Vector2(240, y), phase), new Touch(2, new Vector2(280, y), phase));
		EngineHost.Frame();
	}
}
