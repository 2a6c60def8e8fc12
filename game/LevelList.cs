/// <summary>
/// Fills a scroll list with one LevelButton per level in the level manager's data and keeps them in
/// storeItems for the base class's bulk updates. The list can unlock every level at once. It
/// launches whichever row the scroll list has selected, which the list looks up on demand.
/// </summary>
public class LevelList : StoreScrollList
{
    public UnityEngine.GameObject LevelItem;
    private UIScrollList scrollList;

    public override void BuildList()
    {
        scrollList = this.GetComponent<UIScrollList>();

        for (int i = 0; i < CoreGame.Instance.LevelManager.Data.Levels.Count; ++i)
        {
            // Each row is created from the LevelItem prefab. Its index in the loop becomes the
            // level it represents.
            UIListItem item = (UIListItem)scrollList.CreateItem(LevelItem);

            LevelButton button = item.gameObject.GetComponent<LevelButton>();
            button.LevelIndex = i;
            // Each of the row's buttons is tied to this scroll list.
            button.LaunchButton.SetList(scrollList);
            button.UnlockButton.SetList(scrollList);
            button.NextMissionButton.SetList(scrollList);
            button.PrevMissionButton.SetList(scrollList);
            storeItems.Add(button);
        }

        this.gameObject.SetActiveRecursively(true);

        UpdateAll();

        scrollList.RepositionItems();
    }

    /// <summary>
    /// Unlocks the levels in the level manager first. Then every row in storeItems is unlocked for
    /// free, which refreshes its arrows and labels.
    /// </summary>
    public void UnlockAll()
    {
        CoreGame.Instance.LevelManager.UnlockAll();

        for (int i = 0; i < storeItems.Count; i++)
        {
            LevelButton button = (LevelButton)storeItems[i];
            button.DoUnlockItem(true);
        }

        UpdateAll();
        scrollList.RepositionItems();
    }
    #region UI Helpers
    public override void UpdateAll()
    {
        base.UpdateAll();
    }

    public LevelButton SelectedItem()
    {
        // Fetches the scroll list here when BuildList has not yet stored it.
        if (scrollList == null)
        {
            scrollList = this.GetComponent<UIScrollList>();
        }

        if (scrollList.SelectedItem != null)
        {
            return scrollList.SelectedItem.gameObject.GetComponent<LevelButton>();
        }

        return null;
    }

    public void ClickedItem()
    {
        LevelButton levelButton = SelectedItem();

        if (levelButton != null)
        {
            levelButton.Clicked();
        }
    }
    #endregion
}
