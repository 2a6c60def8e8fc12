// The level select, launching a mission, its dialogue and the cut scenes, as a player reaches them from the start.
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class LevelSelectTests : GameTest
{
	readonly ITestOutputHelper log;
	public LevelSelectTests(ITestOutputHelper log) { this.log = log; }

	static LevelManager Levels { get { return CoreGame.Instance.LevelManager; } }

	// From the start to the level select (Home Front begun, else Play starts its first mission), with the
	// saved progress set while the splash shows.
	static string OpenLevelSelect(System.Action progress)
	{
		Start();
		Levels.Data.Levels[0].SetCurrentMission(1);
		progress();
		EngineHost.Run(7.5f);
		return Play("click PlayButton", "wait 2", "screen");
	}

	[Fact]
	public void LevelSelectListsEachRegionWithItsSelectedMission()
	{
		string shown = OpenLevelSelect(() => { Levels.Data.Levels[0].SetCurrentMission(3); Levels.Data.Levels[0].SetScore(3, 1234); });
		log.WriteLine(shown);
		foreach (string region in new[] { "Home Front", "Coastline", "Frontier" })
			Assert.Contains("RegionText: " + region, shown);
		Assert.Contains("MissionText: Hunter", shown);
		Assert.Contains("Shoot down the marked enemy missiles. / High Score: 1234", shown);
		Assert.Contains("ProgressBarText: 75 %", shown);
	}

	// Coastline reached up to Foothold (4); its mission 3 is not available yet.
	[Fact]
	public void MissionArrowsMoveOnlyAmongReachedAvailableMissions()
	{
		OpenLevelSelect(() => { Levels.Data.Levels[1].UnlockLevel(); Levels.Data.Levels[1].SetCurrentMission(4); });
		string shown = Play("click LevelItem(Clone) 2", "click PrevMissionButton", "screen", "click NextMissionButton", "screen");
		log.WriteLine(shown);
		string[] screens = shown.Split("scene:");
		Assert.Contains("MissionText: No Way Through", screens[1]);
		Assert.Contains("MissionText: Foothold", screens[2]);
		Assert.DoesNotContain("NextMissionButton", screens[2]);
	}

	// Coastline's progress stands at its unavailable Night Hunt (3): the next arrow from No Way Through may not
	// jump to Foothold (4), which is not reached yet.
	[Fact]
	public void NextMissionStopsAtTheProgressPastAnUnavailableMission()
	{
		OpenLevelSelect(() => { Levels.Data.Levels[1].UnlockLevel(); Levels.Data.Levels[1].SetCurrentMission(3); });
		string shown = Play("click LevelItem(Clone) 2", "click PrevMissionButton", "click NextMissionButton", "screen");
		log.WriteLine(shown);
		Assert.Contains("MissionText: No Way Through", shown);
		Assert.DoesNotContain("Foothold", shown);
	}

	// A locked region that costs nothing is opened as the list shows it: no unlock offer, its progress shown.
	[Fact]
	public void LockedRegionOfNoCostShowsUnlocked()
	{
		string shown = OpenLevelSelect(() => Levels.Data.Levels[1].UnlockCost = 0) + Play("click LevelItem(Clone) 2", "screen");
		log.WriteLine(shown);
		Assert.False(Levels.Data.Levels[1].isLocked);
		Assert.DoesNotContain("UnlockButton", shown);
		Assert.Contains("ProgressBarText: 0 %", shown);
	}

	[Theory]
	[InlineData(1500, 1500, true)]
	[InlineData(2500, 500, false)]
	public void LockedRegionUnlocksForItsCost(int credits, int left, bool stillLocked)
	{
		OpenLevelSelect(() => CoreGame.Instance.AddCredits(credits));
		string shown = Play("click LevelItem(Clone) 2", "screen", "click UnlockButton");
		log.WriteLine(shown);
		Assert.Contains("UnlockCostText: 2000", shown);
		Assert.Equal(left, CoreGame.Instance.GameData.Credits);
		Assert.Equal(stillLocked, Levels.Data.Levels[1].isLocked);
	}

	[Fact]
	public void LaunchButtonStartsTheSelectedMission()
	{
		OpenLevelSelect(() => Levels.Data.Levels[0].SetCurrentMission(2));
		log.WriteLine(Play("click PrevMissionButton", "click LaunchButton", "wait 1", "screen"));
		Assert.Equal(0, Levels.CurrentLevelIndex);
		Assert.Equal(1, Levels.CurrentMissionIndex);
		Assert.Equal("level_1", Application.loadedLevelName);
	}

	// Replaying Coastline's first mission and winning it leads back to the list with Coastline selected.
	[Fact]
	public void ReturnAfterCompletedMissionReselectsTheRegion()
	{
		OpenLevelSelect(() => { Levels.Data.Levels[1].UnlockLevel(); Levels.Data.Levels[1].SetCurrentMission(1); });
		log.WriteLine(Play("click LevelItem(Clone) 2", "click PrevMissionButton", "click LaunchButton", "wait 2", "screen"));
		GameManager.instance.ExitLevel();
		log.WriteLine(Play("wait 3", "screen"));
		Assert.Equal("level_select", Application.loadedLevelName);
		Assert.Equal(1, ((LevelList)Object.FindObjectOfType(typeof(LevelList))).SelectedItem().LevelIndex);
	}

	// Hunter has no dialogue: loading, then its region with the mission scene on top, then its own briefing (its
	// scene is also Coastline's unavailable Night Hunt's).
	[Fact]
	public void LaunchLoadsLevelAndMissionAndShowsTheBriefing()
	{
		Start();
		Levels.Data.Levels[0].SetCurrentMission(3);
		Levels.LoadLevel(0, 3);
		EngineHost.Frame();
		Assert.Equal("loading", Application.loadedLevelName);
		string shown = Play("wait 2", "screen");
		log.WriteLine(shown);
		Assert.Equal("level_1", Application.loadedLevelName);
		Assert.NotNull(Object.FindObjectOfType(typeof(KillUnitsMission)));
		Assert.Contains("InfoTitle: Hunter", shown);
		Assert.Contains("InfoMessage: Shoot down the marked enemy missiles.", shown);
	}

	// A mission loaded by name (no region or mission index) is played again by name.
	[Fact]
	public void ReloadPlaysAMissionLoadedByNameAgain()
	{
		Start();
		Levels.LoadLevel("level_2", "mission_destroy_defenses");
		EngineHost.Run(2);
		Levels.ReloadLevel();
		EngineHost.Frame();
		Assert.Equal("loading", Application.loadedLevelName);
		Play("wait 2");
		Assert.Equal("level_2", Application.loadedLevelName);
		Assert.NotNull(Object.FindObjectOfType(typeof(DestroyDefensesMission)));
	}

	// The first mission's dialogue: line 1 (0.2 s to 2 s) by Character1, line 2 (from 2 s) by Character2, the
	// fade at 4 s, the level 2 s later.
	[Fact]
	public void DialogueShowsEachLineInItsBubbleThenLoadsTheLevel()
	{
		GameManager.instance = null; // as in a new run: no level played yet (another test's one would linger)
		Start();
		Levels.LoadLevel(0, 0);
		EngineHost.Frame();
		Assert.Equal("dialogue", Application.loadedLevelName);
		string first = Play("wait 0.5", "screen"), second = Play("wait 2", "screen");
		log.WriteLine(first + second);
		Assert.Contains("BubbleText: Enemy missiles inbound. Man the silos!", first);
		Assert.DoesNotContain("Enemy missiles", second);
		Assert.Equal("Drag a path from a silo to shoot them down.", GameObject.Find("Character2").GetComponent<Character>().Chat.Text);
		EngineHost.Run(2);
		Assert.True(Camera.main.GetComponent<FadeInOut>().fading);
		EngineHost.Run(2);
		Assert.Equal("level_1", Application.loadedLevelName);
	}

	// A dialogue asset with no lines for this mission is passed over; the next one's lines still play.
	[Fact]
	public void DialogueSkipsAnAssetWithoutThisMissionsLines()
	{
		GameManager.instance = null;
		Start();
		Levels.LoadLevel(0, 0);
		EngineHost.Frame();
		// the scene's dialogue player replaced by one with a first asset of no lines
		Dialogue shown = (Dialogue)Object.FindObjectOfType(typeof(Dialogue));
		Object.Destroy(shown.gameObject);
		new GameObject("Dialogue").AddComponent<Dialogue>().dialogues = new[] { new TextAsset("<misson><dialogues/></misson>"), shown.dialogues[0] };
		Assert.Contains("BubbleText: Enemy missiles inbound. Man the silos!", Play("wait 0.5", "screen"));
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void CutScenesEndInLevelSelect(bool intro)
	{
		Start();
		if (intro)
		{
			new GameObject("Intro").AddComponent<Intro>().EndScene();
			EngineHost.Frame();
		}
		else
			EngineHost.Run(3.5f);
		Assert.Equal("level_select", Application.loadedLevelName);
	}
}
