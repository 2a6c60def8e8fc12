using UnityEngine;
using System.Collections.Generic;

/*
 * I put this script on every scene.  It checks when the orientation
 * has changed, and moves objects with LayoutStorage to new
 * rect positions found under Layout objects.  (LandscapeLeft/RightPortrait)
 * The UI Camera should be a child of this object. 
 * 
 */
[AddComponentMenu("Layout/Manager")]
public class LayoutManager : MonoBehaviour
{
	/// <summary>
	/// Set only by Init; LayoutStorage.Start joins Extras only once this is true.
	/// </summary>
	public bool inited = false;
	private bool overrideLayout = false;
	private DeviceOrientation orientation;
	int prevWidth, prevHeight;

	// these extras are elements that aren't children of the layout, and need
	// to have their transform layout applied to them.  When orientation changes
	// the layout uses this list to move them around
	public List<LayoutStorage> Extras = new List<LayoutStorage>();
	/// <summary>
	/// LayoutStorage uses (int)currentLayout as its storage id, while ApplyLayout uses the found
	/// Layout's LayoutID, so the two agree only when each layout object's LayoutID equals its enum
	/// value.
	/// </summary>
	public LayoutNames currentLayout;

	void Start()
	{
		prevWidth = UnityEngine.Screen.width;
		prevHeight = UnityEngine.Screen.height;
	}

	public void Init()
	{
		inited = true;

		Layout[] layouts = GameObject.FindObjectsOfType(typeof(Layout)) as Layout[];
		foreach (Layout layout in layouts)
		{
			layout.InitLayoutReferences();
		}
	}

	/// <summary>
	/// Any orientation other than the two portrait ones, including Unknown, FaceUp and FaceDown,
	/// starts in the landscape layout.
	/// </summary>
	void StartGame()
	{
		orientation = UnityEngine.Input.deviceOrientation;
		UnityEngine.Screen.orientation = ScreenOrientation.AutoRotation;
		if (UnityEngine.Input.deviceOrientation == DeviceOrientation.Portrait)
		{
			ApplyLayout(LayoutNames.PORTRAIT);
			NativeUtil.SetLandscape(4);
		}
		else if (UnityEngine.Input.deviceOrientation == DeviceOrientation.PortraitUpsideDown)
		{
			ApplyLayout(LayoutNames.PORTRAIT);
			NativeUtil.SetLandscape(3);
		}
		else
		{
			ApplyLayout(LayoutNames.LANDSCAPE_RIGHT);
		}
	}

	public void RebuildLists()
	{
		// Storages add themselves to Extras only in their own Start, so ones already running are
		// not added back here.
		Extras.Clear();

		Layout[] layouts = GameObject.FindObjectsOfType(typeof(Layout)) as Layout[];
		foreach (Layout layout in layouts)
		{
			layout.InitLayoutReferences();
		}
	}

	void Update()
	{
		DeviceOrientation oldOrientation = orientation;
		UnityEngine.Screen.orientation = ScreenOrientation.AutoRotation;
		if (UnityEngine.Input.deviceOrientation != orientation)
		{
			if (UnityEngine.Input.deviceOrientation == DeviceOrientation.Portrait)
			{
				NativeUtil.SetLandscape(4);
			}
			else if (UnityEngine.Input.deviceOrientation == DeviceOrientation.PortraitUpsideDown)
			{
				NativeUtil.SetLandscape(3);
			}

			orientation = UnityEngine.Input.deviceOrientation;
		}



		orientation = UnityEngine.Input.deviceOrientation;
		if (UnityEngine.Input.GetKeyDown(KeyCode.U))
		{
			RebuildLists();
		}
		if (UnityEngine.Input.GetKeyDown(KeyCode.Y))
		{
			Layout[] layouts = GameObject.FindObjectsOfType(typeof(Layout)) as Layout[];
			foreach (Layout layout in layouts)
			{
				layout.print();
			}
		}

		if (UnityEngine.Input.GetKeyDown(KeyCode.I))
		{
			orientation = orientation + 1;
			// FaceDown is the last DeviceOrientation value, so stepping past it wraps to 0,
			// Unknown, which leaves the layout unchanged.
			if ((int)orientation > (int)DeviceOrientation.FaceDown)
			{
				orientation = (DeviceOrientation)0;
			}
			Debug.Log("CHANGE ORIENTATION to " + orientation);
		}
		if (oldOrientation != orientation)
		{
			ApplyLayout(orientation);
		}
	}

	/*
	 * Find objects with Layout
	 * 
	 */
	void ApplyLayout(DeviceOrientation deviceOrientation)
	{
		// Unknown, FaceUp and FaceDown keep the current layout, and LandscapeLeft and
		// LandscapeRight map to the same name, so turning between them moves nothing.
		LayoutNames whichLayout = currentLayout;

		if (deviceOrientation == DeviceOrientation.Portrait || deviceOrientation == DeviceOrientation.PortraitUpsideDown)
		{
			whichLayout = LayoutNames.PORTRAIT;
		}
		else if (deviceOrientation == DeviceOrientation.LandscapeLeft || deviceOrientation == DeviceOrientation.LandscapeRight)
		{
			whichLayout = LayoutNames.LANDSCAPE_RIGHT;
		}

		if (whichLayout != currentLayout)
		{
			ApplyLayout(whichLayout);
		}
	}

	void ApplyLayout(LayoutNames name)
	{
		currentLayout = name;
		// The layout object is found by name, such as a GameObject called PORTRAIT; if none
		// exists, currentLayout still changes but nothing moves.
		GameObject which = GameObject.Find(name.ToString());
		if (which != null)
		{
			Layout layout = which.GetComponent<Layout>();
			if (layout != null)
			{
				layout.ApplyLayoutItemsToScene();
				// apply extra objects
				foreach (LayoutStorage storage in Extras)
				{
					if (storage != null)
					{
						storage.ApplyStoredData(layout.LayoutID);
					}
				}
			}
		}
	}
}
