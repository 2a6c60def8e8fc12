/*
 * Runs the shop's scroll list: it caches the list and the menu at start, darkens the screen and
 * refreshes credits when the panel begins, and refreshes all items when the panel has come in. On
 * its first Update it selects item 0 and adds every list entry that has a StoreListItem to
 * storeItems. The firstUpdate flag makes that step run once.
 */
using UnityEngine;

public class StoreList : StoreScrollList
{
    UIScrollList thisList;
    Menu menu;
    bool firstUpdate = true;

    #region MonoBehaviour

    public override void Start()
    {
        // Both references are used later by PanelBegin, FinishedIn and Update.
        thisList = this.gameObject.GetComponent<UIScrollList>();
        menu = (Menu)FindObjectOfType(typeof(Menu));

        base.Start();
    }
    #endregion

    #region events
    public void PanelBegin()
    {
        Color overlayColour = Color.black;
        overlayColour.a = 0.9f;
        menu.SetScreenColourFadeIn(overlayColour, 1f);
        CoreGame.Instance.UpdateCreditsText();
    }

    public void FinishedIn()
    {
        UpdateAll();
        thisList.RepositionItems();
    }

    public void PanelEnd()
    {
    }
    #endregion

    void Update()
    {
        if (firstUpdate)
        {
            firstUpdate = false;
            thisList.SetSelectedItem(0);
            thisList.RepositionItems();
            foreach (IUIListObject item in thisList.Items)
            {
                // Entries without a StoreListItem component are left out of storeItems.
                StoreListItem storeItem = item.gameObject.GetComponent<StoreListItem>();
                if (storeItem != null)
                {
                    storeItems.Add(storeItem);
                }
            }
        }
    }
}
