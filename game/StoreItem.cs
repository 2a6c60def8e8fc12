/*
 * Shows one item in the shop: its description with an ownership note added, and its buy and unlock
 * controls. The note depends on how many units of PurchaseID CoreGame reports as owned.
 * DoUnlockItem makes the purchase through CoreGame and then rewrites the note. UpdateStatus hides
 * the buy button and shows a tick sprite once a single-purchase item is owned.
 */
using UnityEngine;

public class StoreItem : StoreListItem
{
    public SpriteText DetailText;
    public UIButton BuyButton;
    public PackedSprite BuySprite;

    public EPurchaseID PurchaseID = EPurchaseID.NONE;

    string originalMessage = string.Empty;

    public override void Start()
    {
        locked = false;

        base.Start();
        if (DetailText !=null)
        {
            // The text from the scene is kept so that each refresh adds the ownership note to it
            // once instead of stacking notes.
            originalMessage = DetailText.Text;
        }

        if (BuySprite !=null)
        {
            BuySprite.Hide(true);
        }

        UpdateDetailText();
    }

    public override void DoUnlockItem(bool free)
    {
        // A free unlock makes no purchase and only refreshes the text.
        if (!free && CoreGame.Instance.MakePurchase(this))
        {
            Debug.Log("bought a ...." + PurchaseID.ToString());
        }

        UpdateDetailText();
    }

    void UpdateDetailText()
    {
        int count = CoreGame.Instance.PurchaseCount(PurchaseID);

        if (DetailText!=null)
        {

            string message = originalMessage;
            if (count > 0)
            {
                // A single item says it is owned. Other items give the count, for example "You own
                // 3 of these".
                if (SingleItem)
                {
                    message += "\n[#FF0000]You already own this item";
                }
                else
                {
                    message += "\n[#FF0000]You own " + count + " of these";
                }
            }

            
            DetailText.Text = message;
            
        }
    }

    public override void UpdateStatus(bool forced)
    {
        base.UpdateStatus(forced);

        if (UnlockButton != null && thisItem!=null)
        {
            // The unlock button is enabled only for an unlocked item whose button is highlighted.
            if (!locked &&
                thisItem.controlState == UIButton.CONTROL_STATE.HIGHLIGHTED)
            {
                UnlockButton.controlIsEnabled = true;
                UnlockButton.gameObject.SetActiveRecursively(true);
            }
            else
            {
                UnlockButton.controlIsEnabled = false;
                UnlockButton.gameObject.SetActiveRecursively(false);
            }
        }

        int count = CoreGame.Instance.PurchaseCount(PurchaseID);
        bool showTick = false;
        // An owned single item cannot be bought again: its buy button is disabled, the label reads
        // PURCHASED, and the cost is hidden.
        if (SingleItem && BuyButton != null && count > 0)
        {
            
            BuyButton.controlIsEnabled = false;
            BuyButton.gameObject.SetActiveRecursively(false);
            showTick = true;
            if (UnlockLabel!=null)
            {
                UnlockLabel.Text = "PURCHASED";
            }

            if (UnlockCostText != null)
            {
                UnlockCostText.Hide(true);
            }
        }

        if (BuySprite !=null)
        {
            // The tick sprite is visible only in that owned single-item case.
            BuySprite.Hide(!showTick);
        }

    }

}
