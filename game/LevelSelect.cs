/*
 * Runs the level-select panel: it slides the level list between an off-screen and an on-screen
 * height, reselects a row when the panel comes in, and offers a paid or direct "unlock all
 * regions" action. BringIn records which row to select, and TransitionComplete, registered by
 * PanelBegin, moves the list into place and selects that row. BeginOut, PanelEnd and BackClicked
 * return the list to its off-screen height. The unlock-all button stays hidden until a transition
 * finishes while levels are still locked.
 */
using System;
using System.Xml.Serialization;

using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public class LevelSelect : MonoBehaviour
{
    public UIButton UnlockButton;

    public UIScrollList ScrollList;
    private LevelList levelList;

    private Menu menu;
    private UIPanelManager panelManager;
    private UIPanel thisPanel;

    /// <summary>
    /// x is an offset added to the panel's own height for the hidden position. y is the absolute
    /// height of the shown position.
    /// </summary>
    public Vector2 StartFinishPos = Vector2.zero;
    public float MoveTime = 1f;

    void Awake()
    {
        levelList = this.gameObject.GetComponentInChildren<LevelList>();
        menu = (Menu)FindObjectOfType(typeof(Menu));
        thisPanel = this.gameObject.GetComponent<UIPanel>();
    }

    void Start()
    {
        if (UnlockButton != null)
        {
            UnlockButton.gameObject.SetActiveRecursively(false);
        }

        Vector3 listPos = ScrollList.gameObject.transform.position;
        // The list starts out at the hidden height.
        listPos.y = StartFinishPos.x + this.transform.position.y;
        ScrollList.gameObject.transform.position = listPos;
    }

    void Update()
    {
       
    }

    public void UnlockAllRegions()
    {
        // When the credit store is available, the unlock goes through the purchase manager, and an
        // info box is shown only if that call returns false. Otherwise the levels are unlocked
        // directly.
        if (menu.CreditStoreAvailable)
        {
           
            if (!menu.PurchaseManager.PurchaseLevelUnlock())
            {
                menu.ShowInfoBox("Unavailable", "Fail");
            }
        }
        else
        {
            DoUnlock();
        }
    }

    /// <summary>
    /// Hides the button, unlocks the levels in the game data, unlocks every row in the list, and
    /// then reports it to the player.
    /// </summary>
    public void DoUnlock()
    {
        UnlockButton.gameObject.SetActiveRecursively(false);
        CoreGame.Instance.GameData.UnlockLevels();
        levelList.UnlockAll();
        UpdateStatus(true);
        menu.ShowInfoBox("Regions Unlocked", "Unlocked");
    }

    #region events
    /// <summary>
    /// first makes the very first transition select a row even without a BringIn.
    /// </summary>
    bool first = true;
    bool bringin;
    int selectedIndex;

    public void BringIn()
    {
        CoreGame.Instance.UpdateCreditsText();
        levelList.BringIn();

        Vector3 listPos = ScrollList.gameObject.transform.position;
        listPos.y = StartFinishPos.y;
        // After returning from a completed level, the row for that level becomes the selection.
        // The flag is cleared so that this happens only once.
        if (CoreGame.Instance.LevelManager.ReturnFromComplete)
        {
            selectedIndex = CoreGame.Instance.LevelManager.CurrentLevelIndex;
            CoreGame.Instance.LevelManager.ReturnFromComplete = false;
        }

        bringin = true;

        if (UnlockButton != null)
        {
            UnlockButton.gameObject.SetActiveRecursively(false);
        }
    }

    void TransitionComplete(UIPanelBase panel, EZTransition transition)
    {
        Vector3 listPos = ScrollList.gameObject.transform.position;
        listPos.y = StartFinishPos.y;
        ScrollList.gameObject.transform.position = listPos;

        if (first || bringin)
        {
            bringin = false;
        
            // An index outside the item range falls back to the first row. selectedIndex starts at
            // 0, so the first row is the default.
            if (selectedIndex >=0 && selectedIndex < ScrollList.Items.Count)
            {    
                ScrollList.DidSelect(ScrollList.Items[selectedIndex]);
            }
            else
            {
                ScrollList.DidSelect(ScrollList.Items[0]);
            }
            first = false;
            
        }

        // The unlock-all button only appears once the panel has settled and levels are still
        // locked.
        if (UnlockButton != null && CoreGame.Instance.GameData.LevelsLocked)
        {
            UnlockButton.gameObject.SetActiveRecursively(true);
        }
    }

    public void PanelBegin()
    {
        // The screen fades toward black at 0.9 alpha.
        Color endC = Color.black;
        endC.a = 0.9f;
        menu.SetScreenColourFadeIn(endC, 1f);
        thisPanel.AddTempTransitionDelegate(TransitionComplete);
    }

    public void BeginOut()
    {
        if (UnlockButton != null)
        {
            UnlockButton.gameObject.SetActiveRecursively(false);
        }
       
        Vector3 listPos = ScrollList.gameObject.transform.position;
        listPos.y = StartFinishPos.x+this.transform.position.y;
        ScrollList.gameObject.transform.position = listPos;
    }

    public void PanelEnd()
    {
        
            Vector3 listPos = ScrollList.gameObject.transform.position;
            listPos.y = StartFinishPos.x+this.transform.position.y;
            ScrollList.gameObject.transform.position = listPos;
    }

    public void BackClicked()
    {
        Vector3 listPos = ScrollList.gameObject.transform.position;
        listPos.y = StartFinishPos.x + this.transform.position.y;
        ScrollList.gameObject.transform.position = listPos;
    }
    #endregion

    #region UI Helpers
    public void UpdateStatus(bool forced)
    {
       
    }
    #endregion
}
