using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the StoreListItems of a scroll list and brings them all up to date together.
/// </summary>
public class StoreScrollList : MonoBehaviour
{
	protected List<StoreListItem> storeItems = new List<StoreListItem>();

	public virtual void Start()
	{
		BuildList();
	}

	// fills storeItems; lists whose items are already in the scene have nothing to build
	public virtual void BuildList()
	{
	}

	public virtual void UpdateAll()
	{
		foreach (StoreListItem item in storeItems)
		{
			item.UpdateStatus(true);
		}
	}

	// the list comes on screen: show the credits and unlocks as they are now
	public void BringIn()
	{
		UpdateAll();
	}

	public void UpdateUnlockButtons()
	{
		UpdateAll();
	}
}
