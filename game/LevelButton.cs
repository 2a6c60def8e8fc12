/*
 * Drives one row of the level-select list: it shows a level's region, lets the player step between
 * that level's missions, and then launches the chosen mission. Init caches the level record from
 * the level manager on its first call, settles the lock state and cost, and picks a starting
 * mission. UpdateMissionStatus refreshes the mission texts and decides whether the left and right
 * arrows may appear, but it always hides them. UpdateStatus shows the arrows, the launch button
 * and the progress bar only while the row is highlighted. NextMission and PrevMission change
 * selectedMission and then run both refreshes in that order.
 */
using System;
using System.Xml.Serialization;

public class LevelButton : StoreListItem
{
    public int LevelIndex;
    public UIListButton LaunchButton;

    public UIProgressBar ProgressBar;
    public SpriteText ProgressBarText;

    /// <summary>
    /// Set back to false whenever the row's button returns to NORMAL or DISABLED.
    /// </summary>
    private bool clicked = false;

    /// <summary>
    /// Index into the level's Missions list, used for the labels and passed to LoadLevel when the
    /// row is launched.
    /// </summary>
    private int selectedMission = 0;
    public SpriteText RegionText;
    public SpriteText MissionText;
    public SpriteText MissionDetailText;
    public UIListButton PrevMissionButton;
    public UIListButton NextMissionButton;

    /// <summary>
    /// Filled once by Init and kept after that, so later Init calls do not reload it.
    /// </summary>
    private LevelDetail levelDetails;
    private bool showLeftButton=false;
    private bool showRightButton=false;

    /// <summary>
    /// Init is expected to have run first, because it reads levelDetails.RegionName.
    /// </summary>
    public override void Start()
    {
        base.Start();
        if (RegionText != null)
        {
            RegionText.Text = levelDetails.RegionName;
        }

        UpdateMissionStatus();
    }

    protected override UIListItem Init()
    {
        // The null check makes later calls (one from each UpdateStatus) skip straight to
        // base.Init.
        if (levelDetails == null)
        {
            levelDetails = CoreGame.Instance.LevelManager.Data.Levels[LevelIndex];
            // An unlocked level costs 0. A locked one costs its UnlockCost.
            Cost = (levelDetails.isLocked) ? levelDetails.UnlockCost : 0;
            locked = levelDetails.isLocked;

            // A locked level whose cost is zero or negative is unlocked here at once, without a
            // purchase.
            if (locked && Cost <= 0)
            {
                UnityEngine.Debug.Log("COST LESS THAN ZERO");
                levelDetails.UnlockLevel();
                locked = false;
            }
            // Opens on the furthest mission reached. For example, progress 5 on a level with 5
            // missions points one past the end, so ValidateSelectedMission moves it to 4.
            selectedMission = levelDetails.CurrentMissionProgress;
            ValidateSelectedMission(levelDetails);
        }

        return base.Init();
    }

    void ValidateSelectedMission(LevelDetail levelDetails)
    {
        // Steps back a single index when the selection is at or past the end of Missions.
        if (selectedMission>=levelDetails.Missions.Count)
        {
            selectedMission--;       
        }
    }

    void UpdateMissionStatus()
    {
        // Reads the level record again from the level manager instead of using the cached field.
        LevelDetail levelDetails = CoreGame.Instance.LevelManager.Data.Levels[LevelIndex];
        
        if (MissionText!=null)
        {
            MissionText.Text = levelDetails.MissionDetails(selectedMission).MissionTitle;
        }

        if (MissionDetailText!=null)
        {
            int hiscore = CoreGame.Instance.LevelManager.GetHiscore(LevelIndex, selectedMission);
            // Adds the stored high score for this level and mission on a new line under the
            // mission detail.
            MissionDetailText.Text = levelDetails.MissionDetails(selectedMission).MissionDetail + "\nHigh Score: " + hiscore;
            
        }

        // The right arrow requires an unlocked level, a next mission, and a next index no higher
        // than the progress. With progress 2, selection 1 shows it, and selection 2 hides it
        // because 3 > 2.
        if (levelDetails !=null &&  
            !levelDetails.isLocked &&
            levelDetails.MissionDetails(selectedMission+1)!=null &&
            selectedMission+1<=levelDetails.CurrentMissionProgress)
        {
            showRightButton = true;
        }
        else
        {
            showRightButton = false;
        }

        // The arrow is always hidden here. UpdateStatus shows it from showRightButton when the row
        // is highlighted.
        if (NextMissionButton!=null)
        {
            SetAlpha(NextMissionButton.gameObject, 0f);
            NextMissionButton.gameObject.SetActiveRecursively(false);
            NextMissionButton.Hide(true);
        }

      
        // The left arrow only requires an unlocked level and a selection above the first mission.
        if (levelDetails != null && 
            !levelDetails.isLocked && 
            selectedMission>0)
        {
            showLeftButton = true;
        }
        else
        {
            showLeftButton = false;
        }

        if (PrevMissionButton!=null)
        {
            SetAlpha(PrevMissionButton.gameObject, 0f);
            PrevMissionButton.gameObject.SetActiveRecursively(false);
            PrevMissionButton.Hide(true);
        }
    }

    void Update()
    {


        
    }
    #region UI Helpers
    public override void StateChanged(UIButton b, UIButton.CONTROL_STATE previous)
    {
        base.StateChanged(b, previous);

        if (b.controlState == UIButton.CONTROL_STATE.NORMAL ||
            b.controlState == UIButton.CONTROL_STATE.DISABLED)
        {
            clicked = false;
        }
    }

    /// <summary>
    /// Holds back the unlock offer for a locked level at or beyond LevelLockWall while the
    /// game-wide LevelsLocked flag is set. For example, with a wall of 3, levels 0 to 2 fall
    /// through to the base check and levels 3 and up return false.
    /// </summary>
    public override bool UnlockAvailable()
    {
        bool isLocked = false;

        if (levelDetails != null)
        {
            isLocked = levelDetails.isLocked;
        }

        if (isLocked &&
            CoreGame.Instance.GameData.LevelsLocked &&
            LevelIndex >= CoreGame.Instance.LevelManager.Data.LevelLockWall)
        {
            return false;
        }

        return base.UnlockAvailable();
    }

    public override void DoUnlockItem(bool free)
    {
        // Unlocking goes through CoreGame. After it, the arrow flags are recomputed because they
        // depend on isLocked.
        CoreGame.Instance.UnlockLevel(LevelIndex, free);
        locked = false;
        UpdateMissionStatus();
    }

    public override void UpdateStatus(bool forced)
    {
        if (this == null) return;

        // Without forcing, the row is not rebuilt while its button is held down.
        if (!forced &&
            thisItem != null && thisItem.controlState == UIButton.CONTROL_STATE.PRESSED)
            return;

        // Ensures levelDetails, Cost and locked are set before the base class updates the row.
        Init();
        base.UpdateStatus(forced);

        int missionProgress = CoreGame.Instance.LevelManager.Data.Levels[LevelIndex].CurrentMissionProgress;

        if (LaunchButton != null)
        {
            // The launch button is shown and enabled only while the row's button is highlighted,
            // and is deactivated otherwise.
            if (thisItem.controlState == UIButton.CONTROL_STATE.HIGHLIGHTED)
            {
                LaunchButton.Hide(false);
                LaunchButton.gameObject.SetActiveRecursively(true);
                LaunchButton.controlIsEnabled = true;
                
            }
            else
            {
                LaunchButton.controlIsEnabled = false;
                LaunchButton.Hide(true);
                LaunchButton.gameObject.SetActiveRecursively(false);
                
            }
        }

        if (!locked)
        {
            // Arrow visibility uses realState, while the launch button and progress bar use
            // thisItem.controlState.
            if (NextMissionButton != null && PrevMissionButton != null)
            {
                if (realState == UIButton.CONTROL_STATE.HIGHLIGHTED)
                {
                    NextMissionButton.gameObject.SetActiveRecursively(showRightButton);
                    NextMissionButton.Hide(!showRightButton);
                    SetAlpha(NextMissionButton.gameObject, showRightButton ? 1f : 0f);

                    PrevMissionButton.gameObject.SetActiveRecursively(showLeftButton);
                    PrevMissionButton.Hide(!showLeftButton);
                    SetAlpha(PrevMissionButton.gameObject, showLeftButton ? 1f : 0f);
                }
                else
                {
                    SetAlpha(NextMissionButton.gameObject, 0f);
                    NextMissionButton.Hide(true);
                    NextMissionButton.gameObject.SetActiveRecursively(false);

                    SetAlpha(PrevMissionButton.gameObject, 0f);
                    PrevMissionButton.Hide(true);
                    PrevMissionButton.gameObject.SetActiveRecursively(false);
                }
            }

            if (ProgressBarText != null && ProgressBar != null)
            {
                int missionStarCount = CoreGame.Instance.LevelManager.Data.Levels[LevelIndex].AvailableMissionCount;
                int missionHidden = CoreGame.Instance.LevelManager.Data.Levels[LevelIndex].Missions.Count - missionStarCount;
                // Integer division gives the number of missions per star. For example, 6 missions
                // with 3 available gives hidden = 3 and step = 2.
                int step = CoreGame.Instance.LevelManager.Data.Levels[LevelIndex].Missions.Count / missionStarCount;

                // While the progress is below the star count and some missions are hidden, the bar
                // scales by step. Continuing the example, progress 1 gives (1*2)/3 ≈ 0.667.
                if (missionProgress < missionStarCount &&
                    missionHidden != 0)
                {
                    ProgressBar.Value = ((float)(missionProgress * step) / missionStarCount);
                }
                else
                {
                    // Otherwise progress is measured against count-1 (at least 1), so reaching the
                    // last available mission reads 100 %; progress past it stays at 100 %.
                    ProgressBar.Value = UnityEngine.Mathf.Clamp01((float)(missionProgress) / UnityEngine.Mathf.Max(1, missionStarCount-1));
                }

                if (thisItem.controlState == UIButton.CONTROL_STATE.HIGHLIGHTED)
                {
                    ProgressBar.gameObject.SetActiveRecursively(true);
                    SetAlpha(ProgressBar.gameObject, 1f);

                    ProgressBarText.Hide(false);
                    ProgressBar.Hide(false);
                }
                else
                {
                    SetAlpha(ProgressBar.gameObject, 0f);
                    ProgressBarText.Hide(true);
                    ProgressBar.Hide(true);
                    ProgressBar.gameObject.SetActiveRecursively(false);
                }

                // The percentage is truncated, so 0.667 displays as "66 %".
                ProgressBarText.Text = ((int)(ProgressBar.Value * 100)).ToString() + " %";
            }
        }
        else
        {
            // A locked row shows neither the progress bar nor either mission arrow.
            if (ProgressBar != null  && ProgressBarText != null)
            {
                SetAlpha(ProgressBar.gameObject, 0f);
                ProgressBar.Hide(true);
                ProgressBarText.Hide(true);
                
                ProgressBar.gameObject.SetActiveRecursively(false);
                ProgressBarText.gameObject.SetActiveRecursively(false);
               
            }

            PrevMissionButton.Hide(true);
            PrevMissionButton.gameObject.SetActiveRecursively(false);
            SetAlpha(PrevMissionButton.gameObject, 0f);

            NextMissionButton.Hide(false);
            NextMissionButton.gameObject.SetActiveRecursively(false);
            SetAlpha(NextMissionButton.gameObject, 0f);
        }
    }

    public void Clicked()
    {
        // Starts the level at whichever mission is currently selected.
        CoreGame.Instance.LevelManager.LoadLevel(LevelIndex, selectedMission);
    }

    int FindNextAvailableMission(LevelDetail levelDetails, int selection)
    {
        // Scans forward for the first mission marked Available. For example, from 1, with mission
        // 2 unavailable and mission 3 available, it returns 3. If none is found, the selection
        // comes back unchanged.
        for (int i = selection + 1; i < levelDetails.Missions.Count; i++)
        {
            if (levelDetails.Missions[i].Available)
            {
                selection = i;
                break;
            }
        }

        return selection;
    }

    int FindPreviousAvailableMission(LevelDetail levelDetails, int selection)
    {
        // Mirrors FindNextAvailableMission but scans toward index 0, and also returns the
        // selection unchanged when nothing is found.
        for (int i = selection - 1; i >= 0; i--)
        {
            if (levelDetails.Missions[i].Available)
            {
                selection = i;
                break;
            }
        }

        return selection;
    }

    public void NextMission()
    {
        myColour = thisItem.color;
        LevelDetail levelDetails = CoreGame.Instance.LevelManager.Data.Levels[LevelIndex];
        // Uses the same rule as the right arrow in UpdateMissionStatus, and the available mission
        // it moves to must be reached as well, so a click never goes past the progress.
        if (levelDetails!=null && 
            levelDetails.MissionDetails(selectedMission+1)!=null &&
            selectedMission+1<=levelDetails.CurrentMissionProgress)
        {
            int nextMission = FindNextAvailableMission(levelDetails, selectedMission);

            // An unchanged index means no available mission lay ahead, so nothing is refreshed.
            if(selectedMission != nextMission && nextMission <= levelDetails.CurrentMissionProgress)
            { 
                selectedMission = nextMission;
                UnityEngine.Debug.Log("NEXT MISSION = " + selectedMission);
                // UpdateMissionStatus has to run before UpdateStatus so that the arrow flags
                // already match the new selection when the arrows are shown.
                UpdateMissionStatus();
                UpdateStatus(false);
            }
        }
    }

    public void PrevMission()
    {
        myColour = thisItem.color;
        UnityEngine.Debug.Log("lvl index =  " + LevelIndex + " selected mission = " + selectedMission);
        LevelDetail levelDetails = CoreGame.Instance.LevelManager.Data.Levels[LevelIndex];
        // No progress check is needed here, because the only limit on moving back is index 0.
        if (levelDetails != null && selectedMission > 0)
        {
            int previousMission = FindPreviousAvailableMission(levelDetails, selectedMission);

            if (selectedMission != previousMission)
            {
                selectedMission = previousMission;
                UnityEngine.Debug.Log("PREVIOUS MISSION = " + selectedMission);
                UpdateMissionStatus();
                UpdateStatus(false);
            }
        }
    }

    #endregion
}
