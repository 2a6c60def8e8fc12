/// <summary>
/// Scroll list of LevelButtons, one per level in LevelManager data, index-matched.
/// </summary>
public class LevelList : StoreScrollList
{
    public UnityEngine.GameObject LevelItem;
    private UIScrollList myScrolllList;

    public override void BuildList()
    {
        myScrolllList = this.GetComponent<UIScrollList>();

        for (int i = 0; i < CoreGame.Instance.LevelManager.Data.Levels.Count; ++i)
        {
            UIListItem temp = (UIListItem)myScrolllList.CreateItem(LevelItem);

            LevelButton button = temp.gameObject.GetComponent<LevelButton>();
            // LevelIndex must be set before activation so Init reads the right level.
            button.LevelIndex = i;
            // All four child buttons are tied to the list; each prefab must have them, or this
            // throws.
            button.LaunchButton.SetList(myScrolllList);
            button.UnlockButton.SetList(myScrolllList);
            button.NextMissionButton.SetList(myScrolllList);
            button.PrevMissionButton.SetList(myScrolllList);
            storeItems.Add(button);
        }

        this.gameObject.SetActiveRecursively(true);

        UpdateAll();

        myScrolllList.RepositionItems();
    }

    public void UnlockAll()
    {
        CoreGame.Instance.LevelManager.UnlockAll();

        for (int i = 0; i < storeItems.Count; i++)
        {
            LevelButton temp = (LevelButton)storeItems[i];
            // Passes free as true so each button unlocks without charging.
            temp.DoUnlockItem(true);
        }

        UpdateAll();
        myScrolllList.RepositionItems();
    }
    #region UI Helpers
    public override void UpdateAll()
    {
        base.UpdateAll();
    }

    public LevelButton SelectedItem()
    {
        if (myScrolllList == null)
        {
            myScrolllList = this.GetComponent<UIScrollList>();
        }

        if (myScrolllList.SelectedItem != null)
        {
            return myScrolllList.SelectedItem.gameObject.GetComponent<LevelButton>();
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
