/*
 * Represents one layout, identified by LayoutID, over the scene's LayoutStorage components.
 * InitLayoutReferences gathers every storage and rebuilds its id map, SetLayoutItemsFromScene
 * saves each one's current transform under this ID, and ApplyLayoutItemsToScene moves them back to
 * it.
 */
using UnityEngine;
using System.Collections.Generic;

public class Layout : MonoBehaviour
{
	public int LayoutID = 0;
	LayoutStorage[] layoutStorages;
	List<LayoutStorage> layoutStorage = new List<LayoutStorage>();

	public void print()
	{
		foreach (LayoutStorage storage in layoutStorage)
		{
			Debug.Log("layout : "+storage);	
		}
	}

	void Awake()
	{
		InitLayoutReferences();
	}

	public void InitLayoutReferences()
	{
		//find all LayoutStorage scripts
		layoutStorage.Clear();
		// Gathers every LayoutStorage in the scene, not just those under this object, so all
		// Layout objects hold the same set and differ only by LayoutID.
		layoutStorages = GameObject.FindObjectsOfType(typeof(LayoutStorage)) as LayoutStorage[];
		foreach (LayoutStorage storage in layoutStorages)
		{
			layoutStorage.Add(storage);

			if (storage != null)
			{
				storage.BuildList();
			}
		}
	}

	public void SetLayoutItemsFromScene()
	{
		foreach (LayoutStorage storage in layoutStorage)
		{
			if (storage != null)
			{
				storage.SetStoredData(LayoutID);
			}
		}
	}
	
	/*
	 * Find all LayoutStorage objects and move them to
	 * stored positions from this layout.
	 * Used when the orientation changes.
	 * 
	 */
	public void ApplyLayoutItemsToScene()
	{
		LayoutStorage[] layoutStorages = GameObject.FindObjectsOfType(typeof(LayoutStorage)) as LayoutStorage[];
		foreach (LayoutStorage storage in layoutStorages)
		{
			if (storage != null)
			{
				storage.ApplyStoredData(LayoutID);
			}
		}
	}
}
