// Start-up, saving and settings: the save a first start makes and the next loads, what is written and when, the options.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Prefs = PreviewLabs.PlayerPrefs;

public class SaveTests : GameTest
{
	static CoreGame Core { get { return CoreGame.Instance; } }
	/// <summary>
	/// The file is read again on every use, so each assert checks what is on disk at that moment
	/// rather than what the game holds in memory.
	/// </summary>
	static string Saved { get { return File.ReadAllText(Path.Combine(EngineHost.PersistentDataPath, "PlayerPrefs.txt")); } }

	static T Named<T>(string name) where T : Component
	{
		return Object.FindObjectsOfType(typeof(T)).Cast<T>().First(c => c.name == name);
	}

	// A new start with the save file written so far (copied to a new folder, so the keys are read from the file).
	void Restart(float seconds)
	{
		// The folder name carries the count of folders already in DataPath, which grows by one
		// with each call, so a second restart in the same test gets its own folder instead of
		// copying onto the first.
		string again = Path.Combine(DataPath, "again" + Directory.GetDirectories(DataPath).Length);
		Directory.CreateDirectory(again);
		File.Copy(Path.Combine(EngineHost.PersistentDataPath, "PlayerPrefs.txt"), Path.Combine(again, "PlayerPrefs.txt"));
		// The host is reset, pointed at the copy and given its scenes again, in that order, before
		// Start loads anything.
		EngineHost.Reset();
		EngineHost.PersistentDataPath = again;
		Scenes.RegisterAll();
		Start(seconds);
	}

	[Fact]
	public void FirstStartMakesAFreshSaveThatTheNextStartLoads()
	{
		Start(4);
		// A fresh start stamps the save with version 33; the wipe test below checks that a save
		// stamped 32 is thrown away.
		Assert.Equal(33, Prefs.GetInt("version"));
		Assert.Contains("CreditsText: 0", Play("screen"));
		Core.AddCredits(700);
		Core.AddPurchase(EPurchaseID.SPECIAL_NUKE);
		Core.LevelManager.Data.Levels[0].SetCurrentMission(2);
		// Quitting writes the save, so the restart that follows reads credits, purchase and
		// progress back from the copied file.
		Play("quit");

		Restart(4);
		Assert.Contains("CreditsText: 700", Play("screen"));
		Assert.Equal(1, Core.PurchaseCount(EPurchaseID.SPECIAL_NUKE));
		Assert.Equal(2, Core.LevelManager.Data.Levels[0].CurrentMissionProgress);
	}

	[Fact]
	public void SaveOfAnotherVersionIsWiped()
	{
		// These keys are set and flushed before Start, so the start finds a version-32 save
		// holding 900 credits and must replace it with a fresh version-33 one.
		Prefs.SetInt("version", 32);
		Prefs.SetInt("credits", 900);
		Prefs.Flush();
		Start(0.5f);
		Assert.Equal(0, Core.GameData.Credits);
		Assert.Equal(33, Prefs.GetInt("version"));
	}

	[Fact]
	public void CreditsAndPurchasesAreWrittenAtOnce()
	{
		Start(4);
		Core.AddCredits(1200);
		// Credits added through CoreGame reach the file at once; credits added through GameData,
		// as in the leaving test, reach it only when the game is left.
		Assert.Contains("credits\ti\t1200\n", Saved);
		Play("click StoreButton", "wait 1.5");
		Named<StoreItem>("Splitter").BuyButton.Click();
		// The expected balance is taken from the store item's own Cost, so the check holds
		// whatever the splitter is priced at.
		Assert.Contains("credits\ti\t" + (1200 - Named<StoreItem>("Splitter").Cost) + "\n", Saved);
		Assert.Contains("purchase_MISSILE_2\ti\t1\n", Saved);
	}

	[Theory]
	[InlineData("quit")]
	[InlineData("OnApplicationPause")]
	[InlineData("OnApplicationFocus")]
	public void LeavingTheGameSaves(string how)
	{
		Start(0.5f);
		Core.GameData.AddCredits(300);
		Assert.DoesNotContain("credits\ti\t300", Saved);
		if (how == "quit") Play("quit");
		else Core.SendMessage(how, how == "OnApplicationPause");
		Assert.Contains("credits\ti\t300\n", Saved);
	}

	[Fact]
	public void AudioButtonTurnsSoundAndMusicOffAndOnAndRemembersIt()
	{
		Start(4);
		// With no save, sound starts at 0.5 and music at 0.2; toggling drops both to 0, and
		// toggling after the restart brings back the same values.
		Assert.Equal(0.5f, AudioListener.volume);
		Assert.Equal(0.2f, Named<AudioSource>("Music").volume);
		Play("click OptionsButton", "wait 1.5", "click AudioButton");
		Assert.Equal(0f, AudioListener.volume);
		Assert.Equal(0f, Named<AudioSource>("Music").volume);
		Play("quit");

		Restart(4);
		Assert.Equal(0f, AudioListener.volume);
		Assert.Equal(0f, Named<AudioSource>("Music").volume);
		Play("click OptionsButton", "wait 1.5", "click AudioButton");
		Assert.Equal(0.5f, AudioListener.volume);
		Assert.Equal(0.2f, Named<AudioSource>("Music").volume);
	}

	[Fact]
	public void TutorialAndZoomTogglesShowAndSaveTheirState()
	{
		Start(4);
		Play("click OptionsButton", "wait 1.5");
		Assert.Equal(1, Named<UIStateToggleBtn>("TutorialButton").StateNum);
		Assert.Equal(0, Named<UIStateToggleBtn>("ZoomButton").StateNum);
		// Turning the tutorial toggle off marks every tutorial complete, which is the state its
		// button shows as 0 after the restart.
		Play("click TutorialButton", "click ZoomButton", "quit");
		Assert.True(Core.GameData.AllTutorialsComplete());

		Restart(4);
		Play("click OptionsButton", "wait 1.5");
		Assert.Equal(0, Named<UIStateToggleBtn>("TutorialButton").StateNum);
		Assert.Equal(1, Named<UIStateToggleBtn>("ZoomButton").StateNum);
		Assert.True(Core.GameData.UseZoom);
	}

	[Fact]
	public void CameraControllerFollowsUseZoom()
	{
		Start(0.5f);
		// The level is loaded by index here, not by name; with zoom off by default, the camera
		// controller is still disabled after the level's start.
		Core.LevelManager.LoadLevel(1, 0);
		EngineHost.Run(3);
		CameraController cams = (CameraController)Object.FindObjectOfType(typeof(CameraController));
		Assert.False(cams.enabled);
		Core.GameData.UseZoom = true;
		// StartGame reads UseZoom again, so setting it first and then sending the message is
		// enough to turn the controller on.
		cams.SendMessage("StartGame");
		Assert.True(cams.enabled);
	}

	[Fact]
	public void ResetWipesProgressAndReturnsToLevelSelect()
	{
		Start(0.5f);
		Core.AddCredits(500);
		Core.AddPurchase(EPurchaseID.MISSILE_2);
		Core.UnlockLevel(1, true);
		Core.Reset(true);
		// One frame after Reset(true), level select is loaded and the wiped values are already in
		// the file.
		EngineHost.Frame();
		Assert.Equal("level_select", Application.loadedLevelName);
		Assert.Equal(0, Core.GameData.Credits);
		Assert.Equal(0, Core.PurchaseCount(EPurchaseID.MISSILE_2));
		Assert.True(Core.LevelManager.Data.Levels[1].isLocked);
		Assert.Contains("credits\ti\t0\n", Saved);
	}

	[Fact]
	public void UnlockProgressOpensEveryMission()
	{
		Start(0.5f);
		Core.UnlockProgress();
		// An unlocked level's progress is the index of its last mission, Count - 1.
		foreach (LevelDetail level in Core.LevelManager.Data.Levels)
			Assert.Equal(level.Missions.Count - 1, level.CurrentMissionProgress);
	}

	// A merge keeps the greater of the saved and the held credits; otherwise the save is read again.
	[Theory]
	[InlineData(true, 800)]
	[InlineData(false, 300)]
	public void ReloadMergesOrReadsTheSaveAndReloadsLevelSelect(bool merge, int credits)
	{
		Start(4);
		Core.AddCredits(300);
		// The save holds 300 credits while GameData holds 800; a merge keeps the greater, 800, and
		// a plain reload reads the save's 300.
		Core.GameData.AddCredits(500);
		Menu menu = (Menu)Object.FindObjectOfType(typeof(Menu));
		Core.Reload(merge);
		EngineHost.Frame();
		Assert.Equal(credits, Core.GameData.Credits);
		// The old Menu compares equal to null once it is destroyed, so these two asserts show that
		// level select was loaded again and not merely left standing.
		Assert.True(menu == null);
		Assert.NotNull(Object.FindObjectOfType(typeof(Menu)));
	}
}
