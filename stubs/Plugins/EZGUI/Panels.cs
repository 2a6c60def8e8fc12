// Stand-in for EZ GUI panels: UIPanelBase, UIPanel, UIPanelManager, EZTransition.
using System.Collections.Generic;
using UnityEngine;

// One run of a panel's bring-in or dismiss transition.
public class EZTransition
{
	public UIPanelManager.SHOW_MODE mode;
	public float duration;
	public string name { get { return mode.ToString(); } }
	// a bring-in (forward or back), not a dismiss
	public bool BringsIn { get { return mode == UIPanelManager.SHOW_MODE.BringInForward || mode == UIPanelManager.SHOW_MODE.BringInBack; } }
}

// A panel comes in (its objects activated) or goes out (deactivated at the end of the transition),
// the transition taking transitionDuration seconds of real time. Start and end delegates hear each
// transition; a temporary delegate hears the next end only.
public class UIPanelBase : MonoBehaviour
{
	public delegate void TransitionDelegate(UIPanelBase panel, EZTransition transition);

	public float transitionDuration = 0.5f;

	TransitionDelegate startDelegates, endDelegates, tempDelegates;
	EZTransition running;
	float endTime;

	public void AddTransitionStartDelegate(TransitionDelegate del) { startDelegates += del; }
	public void AddTransitionEndDelegate(TransitionDelegate del) { endDelegates += del; }
	public void AddTempTransitionDelegate(TransitionDelegate del) { tempDelegates += del; }

	public void StartTransition(UIPanelManager.SHOW_MODE mode)
	{
		if (running != null) Finish();
		running = new EZTransition { mode = mode, duration = transitionDuration };
		if (running.BringsIn) gameObject.SetActiveRecursively(true);
		endTime = Time.realtimeSinceStartup + transitionDuration;
		PanelRunner.Add(this);
		if (startDelegates != null) startDelegates(this, running);
	}

	internal bool Step()
	{
		if (running == null) return false;
		if (this == null) { running = null; return false; }
		if (Time.realtimeSinceStartup < endTime) return true;
		Finish();
		return false;
	}

	void Finish()
	{
		EZTransition t = running;
		running = null;
		if (!t.BringsIn)
			gameObject.SetActiveRecursively(false);
		TransitionDelegate temp = tempDelegates;
		tempDelegates = null;
		if (endDelegates != null) endDelegates(this, t);
		if (temp != null) temp(this, t);
	}
}

public class UIPanel : UIPanelBase
{
}

// Shows one of its child panels at a time and remembers the way back.
public class UIPanelManager : MonoBehaviour
{
	public enum SHOW_MODE { BringInForward, BringInBack, DismissForward, DismissBack }
	public enum MENU_DIRECTION { Auto, Forwards, Backwards }

	public UIPanelBase initialPanel;

	UIPanelBase current;
	readonly List<UIPanelBase> history = new List<UIPanelBase>();

	public UIPanelBase CurrentPanel { get { return current; } }

	void Start()
	{
		foreach (UIPanelBase p in GetComponentsInChildren<UIPanelBase>(true))
			if (p != initialPanel) p.gameObject.SetActiveRecursively(false);
		if (initialPanel != null && current == null) BringIn(initialPanel, MENU_DIRECTION.Forwards);
	}

	UIPanelBase Find(string panelName)
	{
		foreach (UIPanelBase p in GetComponentsInChildren<UIPanelBase>(true))
			if (p.name == panelName) return p;
		return null;
	}

	public void BringIn(string panelName) { BringIn(Find(panelName), MENU_DIRECTION.Forwards); }
	public void BringIn(UIPanelBase panel) { BringIn(panel, MENU_DIRECTION.Forwards); }

	public void BringIn(UIPanelBase panel, MENU_DIRECTION dir)
	{
		if (panel == null) return;
		bool back = dir == MENU_DIRECTION.Backwards;
		if (current != null && current != panel)
			current.StartTransition(back ? SHOW_MODE.DismissBack : SHOW_MODE.DismissForward);
		if (!back && current != null && current != panel) history.Add(current);
		current = panel;
		panel.StartTransition(back ? SHOW_MODE.BringInBack : SHOW_MODE.BringInForward);
	}

	public void Dismiss(MENU_DIRECTION dir)
	{
		if (current == null) return;
		current.StartTransition(dir == MENU_DIRECTION.Backwards ? SHOW_MODE.DismissBack : SHOW_MODE.DismissForward);
		current = null;
	}

	// Back to the panel shown before the current one (what a back button does).
	public void MoveBack()
	{
		if (history.Count == 0) return;
		UIPanelBase prev = history[history.Count - 1];
		history.RemoveAt(history.Count - 1);
		BringIn(prev, MENU_DIRECTION.Backwards);
	}
}

// Ends panel transitions in the frame loop.
class PanelRunner : MonoBehaviour
{
	static PanelRunner runner;
	readonly List<UIPanelBase> panels = new List<UIPanelBase>();

	internal static void Add(UIPanelBase p)
	{
		if (runner == null)
		{
			GameObject go = new GameObject("EZPanelRunner");
			DontDestroyOnLoad(go);
			runner = go.AddComponent<PanelRunner>();
		}
		if (!runner.panels.Contains(p)) runner.panels.Add(p);
	}

	void Update()
	{
		foreach (UIPanelBase p in panels.ToArray())
			if (!p.Step()) panels.Remove(p);
	}
}
