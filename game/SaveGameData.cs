/*
 * The player's saved game: credits, what was bought and how often each was used, the tutorials
 * seen, the audio, music and zoom settings, whether the regions are still locked, and each region's
 * lock, mission progress and high scores. Kept in PreviewLabs.PlayerPrefs; LoadFromFile reads it,
 * TrySave writes all of it back (CoreGame flushes it to disk). There is one set of regions for the
 * whole game, so the LevelData that CoreGame hands to LevelManager stays the one every load fills.
 */
using System;
using System.Collections.Generic;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

public class SaveGameData
{
	public enum ETutorial
	{
		NONE,
		LEVEL_1,
		GOODIES,
		SUPPLY_PLANE,
	}

	static LevelData levelData = new LevelData();

	int credits = 0;
	Dictionary<EPurchaseID, int> purchases = new Dictionary<EPurchaseID, int>();
	Dictionary<EPurchaseID, int> used = new Dictionary<EPurchaseID, int>();
	bool[] tutorials = new bool[Enum.GetValues(typeof(ETutorial)).Length];

	public bool PlayAudio = true;
	public bool PlayMusic = true;
	public bool UseZoom = false;
	// regions past LevelData.LevelLockWall can only be unlocked all together while this is set
	public bool LevelsLocked = true;

	public static SaveGameData LoadFromFile()
	{
		SaveGameData data = new SaveGameData();
		levelData.Reset();
		data.Load(false);
		return data;
	}

	// reads the prefs again over this data; a merge keeps the greater of each value
	public void MergePrefs()
	{
		Load(true);
	}

	void Load(bool merge)
	{
		credits = Read("credits", credits, merge);
		foreach (EPurchaseID id in Enum.GetValues(typeof(EPurchaseID)))
		{
			purchases[id] = Read("purchase_" + id, GetPurchase(id), merge);
			used[id] = Read("used_" + id, GetUsed(id), merge);
		}
		foreach (ETutorial t in Enum.GetValues(typeof(ETutorial)))
			tutorials[(int)t] = Read("tutorial_" + t, tutorials[(int)t] ? 1 : 0, merge) != 0;

		PlayAudio = Read("audio", PlayAudio ? 1 : 0, merge) != 0;
		PlayMusic = Read("music", PlayMusic ? 1 : 0, merge) != 0;
		UseZoom = Read("zoom", UseZoom ? 1 : 0, merge) != 0;
		LevelsLocked = Read("levels_unlocked", LevelsLocked ? 0 : 1, merge) == 0;

		foreach (LevelDetail level in levelData.Levels)
		{
			string key = level.LevelName;
			if (!PlayerPrefs.HasKey(key + "_mission"))
				continue;

			string[] saved = PlayerPrefs.GetString(key + "_scores").Split(',');
			int[] scores = new int[level.Missions.Count];
			for (int i = 0; i < scores.Length && i < saved.Length; i++)
				int.TryParse(saved[i], out scores[i]);

			level.Loaded(merge, PlayerPrefs.GetInt(key + "_locked") != 0, PlayerPrefs.GetInt(key + "_mission"), scores);
			level.NeedsUpdate = false;
		}
	}

	static int Read(string key, int current, bool merge)
	{
		int saved = PlayerPrefs.GetInt(key, current);
		return (merge && saved < current) ? current : saved;
	}

	// writes everything to the prefs; CoreGame flushes them when this succeeds
	public bool TrySave()
	{
		PlayerPrefs.SetInt("credits", credits);
		foreach (KeyValuePair<EPurchaseID, int> pair in purchases)
			PlayerPrefs.SetInt("purchase_" + pair.Key, pair.Value);
		foreach (KeyValuePair<EPurchaseID, int> pair in used)
			PlayerPrefs.SetInt("used_" + pair.Key, pair.Value);
		foreach (ETutorial t in Enum.GetValues(typeof(ETutorial)))
			PlayerPrefs.SetInt("tutorial_" + t, tutorials[(int)t] ? 1 : 0);

		PlayerPrefs.SetInt("audio", PlayAudio ? 1 : 0);
		PlayerPrefs.SetInt("music", PlayMusic ? 1 : 0);
		PlayerPrefs.SetInt("zoom", UseZoom ? 1 : 0);
		PlayerPrefs.SetInt("levels_unlocked", LevelsLocked ? 0 : 1);

		foreach (LevelDetail level in levelData.Levels)
		{
			string key = level.LevelName;
			PlayerPrefs.SetInt(key + "_locked", level.isLocked ? 1 : 0);
			PlayerPrefs.SetInt(key + "_mission", level.CurrentMissionProgress);
			PlayerPrefs.SetString(key + "_scores", string.Join(",", Array.ConvertAll(level.GetScores(), s => s.ToString())));
			level.NeedsUpdate = false;
		}
		return true;
	}

	// a new game: nothing bought or seen, sound on, every region back to its start
	public void Reset()
	{
		credits = 0;
		purchases.Clear();
		used.Clear();
		tutorials = new bool[tutorials.Length];
		PlayAudio = true;
		PlayMusic = true;
		UseZoom = false;
		LevelsLocked = true;
		levelData.Reset();
	}

	public LevelData LevelData
	{
		get { return levelData; }
	}

	public int Credits
	{
		get { return credits; }
	}

	public void AddCredits(int amount)
	{
		credits += amount;
	}

	static int Count(Dictionary<EPurchaseID, int> counts, EPurchaseID id)
	{
		int count;
		counts.TryGetValue(id, out count);
		return count;
	}

	public int GetPurchase(EPurchaseID id)
	{
		return Count(purchases, id);
	}

	public void AddPurchase(EPurchaseID id)
	{
		purchases[id] = GetPurchase(id) + 1;
	}

	public void RemovePurchase(EPurchaseID id)
	{
		purchases[id] = GetPurchase(id) - 1;
	}

	// how many times the item has been used
	public int GetUsed(EPurchaseID id)
	{
		return Count(used, id);
	}

	public void WasUsed(EPurchaseID id)
	{
		used[id] = GetUsed(id) + 1;
	}

	public void UnlockLevels()
	{
		LevelsLocked = false;
	}

	public bool TutorialComplete(ETutorial tutorial)
	{
		return tutorials[(int)tutorial];
	}

	public void TutorialComplete(ETutorial tutorial, bool complete)
	{
		tutorials[(int)tutorial] = complete;
	}

	// every tutorial but NONE, which names no tutorial
	public bool AllTutorialsComplete()
	{
		return Array.IndexOf(tutorials, false, 1) < 0;
	}

	public void MarkAllTutorials(bool complete)
	{
		for (int i = 0; i < tutorials.Length; i++)
			tutorials[i] = complete;
	}
}
