using UnityEngine;

/// <summary>
/// Store scroll list that collects its StoreListItems on the first frame instead of building them.
/// </summary>
public class StoreList : StoreScrollList
{
    UIScrollList thisList;
    Menu menu;
    /// <summary>
    /// True at start so Update does the one-time setup once, after all Start calls.
    /// </summary>
    bool started = true;

    #region MonoBehaviour

    public override void Start()
    {
        thisList = this.gameObject.GetComponent<UIScrollList>();
        menu = (Menu)FindObjectOfType(typeof(Menu));

        base.Start();
    }
    #endregion

    #region events
    public void PanelBegin()
    {
        Color endC = Color.black;
        endC.a = 0.9f;
        menu.SetScreenColourFadeIn(endC, 1f);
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
        if (started)
        {
            started = false;
            thisList.SetSelectedItem(0);
            thisList.RepositionItems();
            foreach (IUIListObject item in thisList.Items)
            {
                StoreListItem iitem = item.gameObject.GetComponent<StoreListItem>();
                if (iitem != null)
                {
                    // Items without a StoreListItem component are skipped.
                    storeItems.Add(iitem);
                }
            }
        }
    }
}
