// Stand-in for EZ GUI controls: UIButton, UIListButton, UIListItem, UIScrollList, UIProgressBar, UIRadioBtn, RadioBtnGroup, UIStateToggleBtn.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

// A pressable control. Click() is what a player's tap does: if the control takes input, its state
// changes and methodToInvoke is called by name on scriptWithMethodToInvoke.
public class UIButton : SpriteRoot
{
	public enum CONTROL_STATE { NORMAL, HIGHLIGHTED, PRESSED, DISABLED }
	public delegate void StateChangeDelegate(UIButton button, CONTROL_STATE previous);

	public MonoBehaviour scriptWithMethodToInvoke;
	public string methodToInvoke = "";
	public SpriteRoot[] layers = new SpriteRoot[0];

	CONTROL_STATE ctlState = CONTROL_STATE.NORMAL;
	bool isEnabled = true;
	StateChangeDelegate stateChange;

	public CONTROL_STATE controlState { get { return ctlState; } }

	public bool controlIsEnabled
	{
		get { return isEnabled; }
		set
		{
			if (isEnabled == value) return;
			isEnabled = value;
			SetControlState(value ? CONTROL_STATE.NORMAL : CONTROL_STATE.DISABLED);
		}
	}

	public void AddStateChangeDelegate(StateChangeDelegate del) { stateChange += del; }

	public void SetControlState(CONTROL_STATE s)
	{
		CONTROL_STATE prev = ctlState;
		ctlState = s;
		state = (int)s;
		if (prev != s && stateChange != null) stateChange(this, prev);
	}

	public override void SetState(int s) { SetControlState((CONTROL_STATE)s); }

	// Whether a tap reaches the control now.
	public bool TakesInput()
	{
		return this != null && isEnabled && !hidden && gameObject.activeInHierarchy && !UIManager.instance.blockInput;
	}

	public void Click()
	{
		if (!TakesInput()) return;
		SetControlState(CONTROL_STATE.PRESSED);
		Released();
		Send(scriptWithMethodToInvoke, methodToInvoke);
	}

	// What the end of a tap does to the control's own state.
	protected virtual void Released() { SetControlState(CONTROL_STATE.NORMAL); }

	// Calls a script's method by name, whatever its access, as the inspector wiring does.
	internal static void Send(MonoBehaviour script, string method)
	{
		if (script == null || string.IsNullOrEmpty(method)) return;
		for (System.Type t = script.GetType(); t != null; t = t.BaseType)
		{
			MethodInfo m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, System.Type.EmptyTypes, null);
			if (m == null) continue;
			try { m.Invoke(script, null); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			return;
		}
		Debug.LogError(script.GetType().Name + " has no method " + method);
	}
}

// A button that belongs to a scroll list.
public class UIListButton : UIButton
{
	public UIScrollList list;

	public void SetList(UIScrollList l) { list = l; }
}

public interface IUIListObject
{
	GameObject gameObject { get; }
}

// An item of a scroll list: a tap selects it (HIGHLIGHTED while selected).
public class UIListItem : UIListButton, IUIListObject
{
	protected override void Released()
	{
		if (list == null) { base.Released(); return; }
		list.DidSelect(this);
		Send(list.scriptWithMethodToInvoke, list.methodToInvoke);
	}
}

// A list of items: made from prefabs or found among its children, one of them selected.
public class UIScrollList : MonoBehaviour
{
	public MonoBehaviour scriptWithMethodToInvoke;
	public string methodToInvoke = "";
	public float itemSpacing = 1f;

	readonly List<IUIListObject> items = new List<IUIListObject>();
	IUIListObject selected;

	public List<IUIListObject> Items { get { return items; } }
	public IUIListObject SelectedItem { get { return selected; } }

	void Start()
	{
		foreach (UIListItem item in GetComponentsInChildren<UIListItem>(true)) Add(item);
	}

	void Add(UIListItem item)
	{
		if (items.Contains(item)) return;
		item.SetList(this);
		items.Add(item);
	}

	public IUIListObject CreateItem(GameObject prefab)
	{
		GameObject go = (GameObject)Instantiate(prefab);
		go.transform.parent = transform;
		UIListItem item = go.GetComponent<UIListItem>();
		Add(item);
		return item;
	}

	public void DidSelect(IUIListObject item)
	{
		UIListItem prev = selected as UIListItem;
		selected = item;
		if (prev != null && prev != item && prev.controlState != UIButton.CONTROL_STATE.DISABLED)
			prev.SetControlState(UIButton.CONTROL_STATE.NORMAL);
		UIListItem now = item as UIListItem;
		if (now != null) now.SetControlState(UIButton.CONTROL_STATE.HIGHLIGHTED);
	}

	public void SetSelectedItem(int index)
	{
		if (index >= 0 && index < items.Count) DidSelect(items[index]);
	}

	// Lays the items out top to bottom, itemSpacing apart.
	public void RepositionItems()
	{
		for (int i = 0; i < items.Count; i++)
			items[i].gameObject.transform.localPosition = new Vector3(0f, -i * itemSpacing, 0f);
	}
}

// A bar that shows a value from 0 to 1.
public class UIProgressBar : SpriteRoot
{
	float value;

	public float Value { get { return value; } set { this.value = Mathf.Clamp01(value); } }
}

public interface IRadioButton
{
	string name { get; }
	bool Value { get; set; }
}

// A button of a radio group: selecting it unselects the others of its group.
public class UIRadioBtn : UIButton, IRadioButton
{
	public int radioGroup;
	bool value;

	public bool Value
	{
		get { return value; }
		set
		{
			this.value = value;
			if (!value) return;
			foreach (UIRadioBtn other in RadioBtnGroup.Buttons(radioGroup))
				if (other != this) other.value = false;
		}
	}

	protected override void Released()
	{
		base.Released();
		Value = true;
	}
}

public static class RadioBtnGroup
{
	internal static List<UIRadioBtn> Buttons(int group)
	{
		List<UIRadioBtn> found = new List<UIRadioBtn>();
		foreach (UIRadioBtn b in Object.FindObjectsOfType(typeof(UIRadioBtn)))
			if (b.radioGroup == group) found.Add(b);
		return found;
	}

	public static IRadioButton GetSelected(int group)
	{
		foreach (UIRadioBtn b in Buttons(group)) if (b.Value) return b;
		return null;
	}
}

// A button that steps through its states (0 .. stateCount-1) on each tap.
public class UIStateToggleBtn : UIButton
{
	public int stateCount = 2;
	int stateNum;

	public int StateNum { get { return stateNum; } }

	public void SetToggleState(int s) { stateNum = s; }

	protected override void Released()
	{
		base.Released();
		stateNum = (stateNum + 1) % Mathf.Max(1, stateCount);
	}
}
