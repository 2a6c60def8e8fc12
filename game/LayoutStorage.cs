/*
 * Keeps one saved transform per layout id for its object, serialized in storageList and indexed by
 * id in storedDataMap. SetStoredData captures the current transform, plus any EZScreenPlacement
 * settings, under an id. ApplyStoredData restores position, rotation and scale for an id when a
 * Layout or the LayoutManager switches layouts.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

/*
 * For all objects that won't fit in the layout system, this
 * script stores the transform data for each layout.
 * 
 */

[ExecuteInEditMode]
[AddComponentMenu("Layout/Storage")]
public class LayoutStorage : MonoBehaviour
{
	/// <summary>
	/// One saved state; id is matched against Layout.LayoutID or the manager's (int)currentLayout.
	/// </summary>
	[Serializable]
	public class Storage
	{
		public int id = 0;

		public Quaternion StoredRotation;
		public Vector3 StoredPosition;
		public Vector3 StoredScale = Vector3.one;
		public Vector3 screenPos;
		public EZScreenPlacement.HORIZONTAL_ALIGN horizontal = EZScreenPlacement.HORIZONTAL_ALIGN.SCREEN_LEFT;
		public EZScreenPlacement.VERTICAL_ALIGN vertical = EZScreenPlacement.VERTICAL_ALIGN.SCREEN_TOP;
	}

	EZScreenPlacement ezPlacement;
	public List<Storage> storageList = new List<Storage>();
	private Dictionary<int, Storage> storedDataMap = new Dictionary<int, Storage>();

	void Awake()
	{
		BuildList();
	}
	// Use this for initialization
	void Start()
	{
		ezPlacement = gameObject.GetComponent<EZScreenPlacement>();
		GameObject camera = GameObject.Find("UICamera");

		// Storages that start after the manager has initialised register as extras and snap to the
		// current layout at once.
		if (GameManager.instance.layouts != null && GameManager.instance.layouts.inited == true)
		{
			GameManager.instance.layouts.Extras.Add(this);
			ApplyStoredData((int)GameManager.instance.layouts.currentLayout);
		}
	}

	void OnReposition()
	{
	}

	void Update()
	{

	}

	public void BuildList()
	{
		// Dictionary.Add throws on a repeated key, so ids in storageList must be unique.
		storedDataMap.Clear();
		foreach (Storage storage in storageList)
		{
			storedDataMap.Add(storage.id, storage);
		}
	}

	/*
	 * Just reapply current stored
	 * 
	 */
	public void Refresh()
	{
		// Unity's overloaded comparison makes this false for a destroyed component.
		if (this != null && GameManager.instance.layouts != null)
		{
			ApplyStoredData((int)GameManager.instance.layouts.currentLayout);
		}
	}

	/*
	 * Save the current transform info
	 * 
	 */
	public void SetStoredData(int id)
	{
		Storage storage = null;
		// A missing id gets a new entry in both the list and the map, so the two stay in step and
		// the entry is serialized.
		if (storedDataMap.ContainsKey(id) == false)
		{
			storage = new Storage();
			storage.id = id;
			storageList.Add(storage);
			storedDataMap.Add(id, storage);
		}
		storage = storedDataMap[id];

		storage.StoredPosition = this.transform.localPosition;
		// Rotation is stored in world space, while position and scale are local.
		storage.StoredRotation = this.transform.rotation;
		storage.StoredScale = this.transform.localScale;

		EZScreenPlacement ezPlacement = gameObject.GetComponent<EZScreenPlacement>();
		if (ezPlacement != null)
		{
			storage.screenPos = ezPlacement.screenPos;
			storage.horizontal = ezPlacement.relativeTo.horizontal;
			storage.vertical = ezPlacement.relativeTo.vertical;
		}
	}

	/*
	 * Just apply the transform data at this time.
	 */
	void ApplyStored(Storage s)
	{
		this.transform.localPosition = s.StoredPosition;
		this.transform.rotation = s.StoredRotation;
		this.transform.localScale = s.StoredScale;
	}

	/*
	 * Move to the new layout location.  Used when the
	 * orientation changes.
	 */
	public void ApplyStoredData(int id)
	{
		if (storedDataMap != null && storedDataMap.ContainsKey(id))
		{
			ApplyStored(storedDataMap[id]);
		}
		else
		{
			// Falls back to scanning the list for entries not yet in the map; an id found in
			// neither leaves the object where it is.
			if (storageList != null)
			{
				foreach (Storage storage in storageList)
				{
					if (storage != null)
					{
						if (storage.id == id)
						{
							ApplyStored(storage);
							return;
						}
					}
				}
			}
		}
	}
}
