using UnityEngine;

/// <summary>
/// An entry of a StoreScrollList that costs credits: a region to unlock or an item to buy. Locked
/// entries are drawn faded, and while one is selected its unlock button offers it for Cost.
/// </summary>
public class StoreListItem : MonoBehaviour
{
	public int Cost = 0;
	public bool SingleItem = false;
	public UIListButton UnlockButton;
	public SpriteText UnlockLabel;
	public SpriteText UnlockCostText;

	protected bool locked = true;
	protected UIListItem thisItem;
	// the item's state leaving presses aside: HIGHLIGHTED while it is the selected entry
	protected UIButton.CONTROL_STATE realState = UIButton.CONTROL_STATE.NORMAL;
	protected Color myColour;

	public virtual void Start()
	{
		Init();
		realState = thisItem.controlState;
		thisItem.AddStateChangeDelegate(StateChanged);
		UpdateStatus(true);
	}

	protected virtual UIListItem Init()
	{
		if (thisItem == null)
		{
			thisItem = gameObject.GetComponent<UIListItem>();
			myColour = thisItem.color;
		}
		return thisItem;
	}

	public virtual void StateChanged(UIButton b, UIButton.CONTROL_STATE previous)
	{
		if (b.controlState != UIButton.CONTROL_STATE.PRESSED)
		{
			realState = b.controlState;
		}
		UpdateStatus(false);
	}

	public virtual bool UnlockAvailable()
	{
		return Cost <= CoreGame.Instance.GameData.Credits;
	}

	public virtual void DoUnlockItem(bool free)
	{
		locked = false;
	}

	// the unlock (buy) button's method
	public void UnlockClicked()
	{
		if (UnlockAvailable())
		{
			DoUnlockItem(false);
		}
		UpdateStatus(true);
	}

	public virtual void UpdateStatus(bool forced)
	{
		Init();
		Color c = myColour;
		if (locked)
		{
			c.a *= 0.5f;
		}
		thisItem.SetColor(c);

		if (UnlockCostText != null)
		{
			UnlockCostText.Text = Cost.ToString();
			UnlockCostText.Hide(false);
		}

		if (UnlockButton != null)
		{
			bool show = locked && realState == UIButton.CONTROL_STATE.HIGHLIGHTED;
			UnlockButton.gameObject.SetActiveRecursively(show);
			UnlockButton.controlIsEnabled = show && UnlockAvailable();
		}
	}

	protected void SetAlpha(GameObject go, float alpha)
	{
		foreach (SpriteRoot sprite in go.GetComponentsInChildren<SpriteRoot>(true))
		{
			Color c = sprite.color;
			c.a = alpha;
			sprite.SetColor(c);
		}
		foreach (SpriteText text in go.GetComponentsInChildren<SpriteText>(true))
		{
			Color c = text.color;
			c.a = alpha;
			text.SetColor(c);
		}
	}
}
