/*
 * Holds one level's saved progress: its lock state, the index of the furthest mission reached,
 * per-mission high scores and its list of missions. Each mutator sets NeedsUpdate when it changes
 * something, and LevelManager reads and advances these values as missions are played and
 * completed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class LevelDetail
{
	[NonSerialized]
	public bool NeedsUpdate = false;

	public string RegionName = "Region";
	public string LevelName = string.Empty; //name of level
	[SerializeField]
	bool Locked = true;						//is the level unlocked?
	[SerializeField]
	int CurrentMission = 0;					//current player unlocked progress
	/// <summary>
	/// Neither constructor sets this; it is null until Loaded assigns it, and the score calls index
	/// it without bounds checks.
	/// </summary>
	[SerializeField]
	int[] Scores;							//levels, and the scores for each level
	public int UnlockCost=0;					// unlock prize.. one time only.
	public List<LevelMission> Missions = new List<LevelMission>();// list of missions in level
	/// <summary>
	/// Only refreshed by CountAvailableMissions.
	/// </summary>
	public int AvailableMissionCount=0;

	public LevelDetail()
	{

	}
	public LevelDetail(string name)
	{
		LevelName = name;

	}

	/*
	 * a temperary merge that will overwrite with greater/better
	 * values.
	 */
	public bool Loaded(bool merge, bool locked, int progress, int[] scores)
	{
		bool newlyUnlocked = false;
		merge = false;
		if (merge)
		{
			if (Locked)
			{
				if (!locked) newlyUnlocked = true;
				Locked = locked;
			}
			if (progress > CurrentMission) CurrentMission = progress;
			for (int i = 0; i < scores.Length; i++)
				if (scores[i] > Scores[i])
					Scores[i] = scores[i];

		}
		else
		{
			// The scores array is kept by reference, so later changes through SetScore also show
			// in the caller's array.
			Locked = locked;
			CurrentMission = progress;
			Scores = scores;
		}

		return newlyUnlocked;
	}

	//merge with highscores
	public void SetScores(int[] newscores)
	{
		// Walks newscores, so it must be no longer than Scores; only entries that differ mark the
		// level for update.
		for (int i = 0; i < newscores.Length; i++)
		{
			if (newscores[i] != Scores[i])
			{
				NeedsUpdate = true;
				Scores[i] = newscores[i];
			}
		}
	}

	// sets the hiscore of a mission
	public void SetScore(int mission, int score)
	{
		if (Scores[mission] != score)
		{
			NeedsUpdate = true;
			Scores[mission] = score;
		}
	}

	public int GetScore(int mission)
	{
		return Scores[mission];
	}

	public int[] GetScores()
	{
		return Scores;
	}

	//player progress, 0-N-1 (or if N==1, 0)
	public void SetCurrentMission(int progress)
	{
		if (CurrentMission != progress)
		{
			NeedsUpdate = true;
			CurrentMission = progress;
		}
	}

	//advance player progress 
	public void UnlockProgress()
	{
		NeedsUpdate = true;
		// Jumps to the last mission index, for example 3 with four missions, or -1 when the list
		// is empty.
		CurrentMission = (Missions.Count-1);
	}
	
	public void NextMissionProgress()
	{
		Debug.Log("ON TO THE NEXT MISSION!!!");
		NeedsUpdate = true;
		// No upper bound here: progress can reach Missions.Count, which
		// LevelManager.CompletedLevel then checks.
		CurrentMission += 1;
	}

	public void ReverseMissionProgress()
	{
		Debug.Log("WAIT! BACK UPO !!!");
		NeedsUpdate = true;
		CurrentMission -= 1;
	}

	// current level choosen
	public int CurrentMissionProgress
	{
		get { return CurrentMission; }
	}

	//retrieve details for the current mission selected
	public LevelMission CurrentMissionDetail
	{
		get { return MissionDetails(CurrentMission); }
	}

	public LevelMission MissionDetails(int index)
	{
		// An index at or past the end gives null, while a negative index makes the list indexer
		// throw.
		if (index< Missions.Count)
			return Missions[index];
		return null;
	}

	//unlock state
	public void SetLocked(bool val)
	{
		if (Locked != val)
		{
			NeedsUpdate = true;
			Locked = val;
		}
	}

	//set the level to be unlocked
	public void UnlockLevel()
	{
		if (Locked)
		{
			NeedsUpdate = true;
			Locked = false;
		}
	}

	public void CountAvailableMissions()
	{
		AvailableMissionCount = 0;
		foreach (var mission in Missions)
		{
			if (mission.Available)
				AvailableMissionCount++;
		}
	}
	//retrieve lock state
	public bool isLocked
	{
		get { return Locked; }
	}

	public void Load()
	{
		
	}

	public void Save()
	{
	}

	public void Reset()
	{
		// Resets each mission and the progress, but keeps the lock state and scores.
		for (int i = 0; i < Missions.Count; i++)
		{
			Missions[i].Reset();
		}

		this.CurrentMission = 0;
		NeedsUpdate = true;
	}

	//create a name if needed
	public string PrettyName
	{
		get
		{
			// Progress 0 with the default region gives "Region Mission 1".
			return RegionName + " Mission "  + (CurrentMission + 1);
		}
	}

	public LevelMission AddMission(LevelMission mission)
	{
		Missions.Add(mission);
		return mission;
	}

	public void Unlock()
	{
		// Unlike UnlockLevel, this marks the level for update even when it is already unlocked.
		this.Locked = false;
		this.NeedsUpdate = true;
	}
}
