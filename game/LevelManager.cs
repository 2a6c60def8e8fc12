/*
 * Tracks which level and mission are being played as indices into Data.Levels and drives scene
 * loading from them. LoadLevel by index records the pair and opens the dialogue or loading scene;
 * FinishLoadingLevel then loads the level scene by name, and LoadMission adds the mission scene on
 * top. LoadLevel by name instead clears the indices and keeps override names for a one-off mission
 * outside saved progress. CompletedLevel advances saved progress, skips unavailable missions and
 * loads either the next mission or level select.
 */
using UnityEngine;
using System;

[Serializable]
public class LevelManager {

	[HideInInspector]
	public LevelData Data;

	public bool ReturnFromComplete;
	
	/// <summary>
	/// A value of -1 means no saved level is active, and the name getters then use levelOverride.
	/// </summary>
	int currentLevel = -1;			//current level index, to level data (load/save current level)
	int currentMission = -1;		// current mission index is stored here 

	string levelOverride = string.Empty;
	string missionOverride = string.Empty;

	public int CurrentLevelIndex
	{
		get
		{
			return currentLevel;
		}
	}

	public int CurrentMissionIndex
	{
		get
		{
			return currentMission;
		}
	}


	//get the current level
	public LevelMission CurrentLevelMission
	{
		get
		{
			if (currentLevel >= 0 && currentMission >= 0 && Data.Levels != null)
				return Data.Levels[currentLevel].Missions[currentMission];
			return null;
		}
	}

	public LevelDetail CurrentLevelDetail
	{
		get
		{
			return (currentLevel >= 0) ? Data.Levels[currentLevel] : null;
		}
	}

	public int CurrentHiscore
	{
		get
		{
			return this.GetHiscore(currentLevel, currentMission);
		}
	}

	// get the hiscore of a level mission
	public int GetHiscore(int level, int mission)
	{
		// Missing data or any out-of-range index gives 0, so UpdateHiscore treats any positive
		// first score as a record.
		if (Data != null && level >=0 && mission>=0 && Data.Levels!=null && level < Data.Levels.Count && mission < (Data.Levels[level].Missions.Count))
			return Data.Levels[level].GetScore(mission);
		return 0;
	}

	//eventually set hiscore
	private void SetHiscore(int level, int mission, int score)
	{
		if (level >= 0 && mission >= 0 && Data.Levels != null && level < Data.Levels.Count && mission < (Data.Levels[level].Missions.Count))
			Data.Levels[level].SetScore(mission, score);
	}

	public void Reset()
	{
		this.Data.Reset();
	}


	public bool LevelComplete(int levelIndex)
	{
		return true ;
	}
	

	//reload the level
	public void ReloadLevel()
	{
		if (currentLevel < 0)
			LoadLevel(levelOverride, missionOverride);
		else LoadLevel(currentLevel, currentMission);
	}

	//load the currently level using the specified mission switch
	public void LoadLevel(int levelIndex, int mission)
	{
		ReturnFromComplete = false;
		if (Data.Levels == null)
		{
			return;
		}

		currentLevel = levelIndex;
		// A negative mission resumes saved progress, so LoadLevel(2, -1) with progress 3 plays
		// mission 3.
		currentMission = (mission < 0) ? Data.Levels[currentLevel].CurrentMissionProgress :  mission;

			// The dialogue choice reads the currentMission just set (null past the last mission).
			LevelMission lm = Data.Levels[currentLevel].MissionDetails(currentMission);
			if(lm!=null && lm.DialogueIndex>=0)
				Application.LoadLevel("dialogue");
			else Application.LoadLevel("loading");
	}

	/// <summary>
	/// Find the currently loaded mission
	/// </summary>
	/// <returns></returns>
	public LevelMission FindCurrentMission()
	{
		// Only resolves a mission loaded by name, returning the first mission in any level whose
		// scene name matches; otherwise it returns null.
		if (missionOverride != string.Empty)
		{
			if (this.Data.Levels != null)
			{
				foreach (LevelDetail ld in this.Data.Levels)
				{
					foreach (LevelMission lm in ld.Missions)
					{
						if (missionOverride == lm.LevelName)
						{
							return lm;
						}
					}
				}
			}
		}

		return null;
	}

	//load a temporary minigame what will not save hiscores/or progress
	public void LoadLevel(string lvl, string mission)
	{
		if (GameManager.instance != null)
		{
			// Resets the time scale to normal before the override load.
			GameManager.instance.TimeStuff.SelectTimeScale (1.0f);
		}
		currentLevel = -1;
		currentMission = -1;
		levelOverride = lvl;
		missionOverride = mission;
		Application.LoadLevel("loading");
	}

	public string CurrentLevelName
	{
		get
		{
			if (currentLevel < 0)
				return levelOverride;

			return Data.Levels[currentLevel].LevelName;

		}
	}

	public string CurrentLevelNamePretty
	{
		get
		{
			if (currentLevel < 0)
				return levelOverride;
			return Data.Levels[currentLevel].PrettyName;
		}
	}

	//load current level
	public void FinishLoadingLevel()
	{
		if(ReturnFromComplete)		
			Application.LoadLevel("level_select");
		else Application.LoadLevel(this.CurrentLevelName);
	}

	// load the specified mission number
	public bool LoadMission()
	{
		// When the level has no missions, nothing is added, yet the method still reports true.
		if (currentMission >= 0 && Data.Levels != null)
		{
			if (Data.Levels[currentLevel].Missions.Count > 0)
				Application.LoadLevelAdditive(Data.Levels[currentLevel].Missions[currentMission].LevelName);
			return true;
		}
		else
		{
			if (missionOverride != string.Empty)
			{
				Application.LoadLevelAdditive(missionOverride);
				return true;
			}
		}

		return false;
	}

	//mission completed, advance progress and load the next mission or the level select
	public void CompletedLevel()
	{
		Debug.Log("COMPLETED LEVEL");
		ReturnFromComplete  = true;
		if (currentLevel >= 0 && Data.Levels != null)
		{
			// Only finishing the furthest mission reached advances progress; replaying an earlier
			// one just returns to level select.
			if (currentMission == Data.Levels[currentLevel].CurrentMissionProgress)
			{
				Debug.Log("should continue..");
				// Steps past this mission, and the loop below then skips unavailable missions but
				// stops at the last index: with four missions, going from 1 to 2 while mission 2
				// is unavailable ends at 3.
				Data.Levels[currentLevel].NextMissionProgress();
				//skip over missions which are unavailable
				while (Data.Levels[currentLevel].CurrentMissionProgress < Data.Levels[currentLevel].Missions.Count - 1
					&& !Data.Levels[currentLevel].CurrentMissionDetail.Available)
				{
					Data.Levels[currentLevel].NextMissionProgress();
				}
				//... if this is the last mission, then go to the level select 
				if (Data.Levels[currentLevel].Missions.Count > 5)
				{
					// With more than five missions, progress that has run past the end is stepped
					// back to the last index, so six missions go from 5 to 6 and back to 5; with
					// five or fewer, the branch below leaves it at Missions.Count.
					if (Data.Levels[currentLevel].CurrentMissionProgress >= Data.Levels[currentLevel].Missions.Count)
					{
						Data.Levels[currentLevel].ReverseMissionProgress();
						Application.LoadLevel("level_select");
						return;
					}
				}
				else
				{
					if (Data.Levels[currentLevel].CurrentMissionProgress >= Data.Levels[currentLevel].Missions.Count)
					{
						Debug.Log("why?");
						Application.LoadLevel("level_select");
						return;
					}
				}
				// Loads the newly reached mission through LoadLevel, which also clears
				// ReturnFromComplete.
				LoadLevel(this.currentLevel, Data.Levels[currentLevel].CurrentMissionProgress);
				return;
			}			
			else
			{
				Application.LoadLevel("level_select");
				return;
			}

		}

		Application.LoadLevel("level_select");
	}

	public int FindLevel(string levelName)
	{
		if (Data.Levels != null)
		{
			for (int i = 0; i < Data.Levels.Count; i++)
			{
				LevelDetail ld = Data.Levels[i];
				if (ld.LevelName == levelName)
				{
					return i;
				}
			}
		}
		return -1;
	}

	public void LoadDefaultMission(int defaultMission)
	{
		// Matches the open scene's name to a level, so a level scene started directly gets its
		// default mission added; an out-of-range mission adds nothing.
		int levelIndex = this.FindLevel(Application.loadedLevelName);
		if (levelIndex >= 0 && Data.Levels != null)
		{
			this.currentLevel = levelIndex;
			LevelDetail ld = Data.Levels[levelIndex];
			if (defaultMission < ld.Missions.Count)
			{
				this.currentMission = defaultMission;
				Application.LoadLevelAdditive(ld.Missions[defaultMission].LevelName);
			}
		}
	}

	public int LevelUnlockCost(int LevelIndex)
	{
		if (LevelIndex < this.Data.Levels.Count)
			return this.Data.Levels[LevelIndex].UnlockCost;
		return 0;
	}

	public bool UpdateHiscore(int score)
	{
		// The comparison is strictly greater, so a tie keeps the old record and returns false.
		if (score > this.CurrentHiscore)
		{
			SetHiscore(currentLevel, currentMission, score);
			return true;
		}
		return false;
	}


	public void UnlockAll()
	{
		foreach (LevelDetail ld in Data.Levels)
		{
			ld.Unlock();
		}
	}
}
