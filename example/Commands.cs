// The player's commands, one a line: click NAME, touch X,Y X,Y ... [+ X,Y ...], key KEYCODE, rotate ORIENTATION, wait SECONDS,
// screen, connect [client], quit.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Commands
{
	// True once quit has run (by command, end of input or the game's own Application.Quit).
	public static bool Finished { get; internal set; }

	public static void Run(string line, TextWriter output)
	{
		string[] parts = line.Trim().Split((char[])null, 2, StringSplitOptions.RemoveEmptyEntries);
		if (parts.Length == 0 || Finished) return;
		string arg = parts.Length > 1 ? parts[1].Trim() : "";
		switch (parts[0])
		{
			case "click": Click(arg, output); break;
			case "touch": Touch(arg, output); break;
			case "key":
				KeyCode key;
				if (!Enum.TryParse(arg, true, out key)) { output.WriteLine("unknown key: " + arg); break; }
				EngineHost.PressKey(key);
				EngineHost.Frame();
				break;
			case "rotate":
				DeviceOrientation orientation;
				if (!Enum.TryParse(arg, true, out orientation)) { output.WriteLine("unknown orientation: " + arg); break; }
				EngineHost.SetDeviceOrientation(orientation);
				EngineHost.Frame();
				break;
			case "wait":
				float seconds;
				if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) { output.WriteLine("wait needs seconds"); break; }
				EngineHost.Run(seconds);
				break;
			case "screen": Screen(output); break;
			// A second player joins (the duel starts on it); "connect client": this device joins another's game.
			case "connect": EngineHost.ConnectPlayer(arg == "client"); EngineHost.Frame(); break;
			case "quit": Quit(); break;
			default: output.WriteLine("unknown command: " + parts[0]); break;
		}
		if (EngineHost.QuitRequested) Quit();
	}

	// Presses the EZ GUI control of the active object of that name (the first that takes input); "click NAME N"
	// presses the N-th shown control of that name (for the items of a list, which share one).
	static void Click(string arg, TextWriter output)
	{
		string name = arg;
		int nth = 0, space = arg.LastIndexOf(' ');
		if (space > 0 && int.TryParse(arg.Substring(space + 1), out nth)) name = arg.Substring(0, space);
		List<UIButton> found = Found<UIButton>().Where(b => b.name == name).ToList();
		UIButton button = nth > 0 ? found.Where(b => !b.IsHidden()).ElementAtOrDefault(nth - 1) : found.FirstOrDefault(b => b.TakesInput()) ?? found.FirstOrDefault();
		if (button == null) { output.WriteLine("no control named " + name); return; }
		if (!button.TakesInput()) output.WriteLine(name + " does not take input now");
		// The tap lands on the frontmost collider of the UI layer under it: a blocker in front of the control takes it.
		Camera ui = UIManager.instance.uiCameras.Length > 0 ? UIManager.instance.uiCameras[0].camera : null;
		RaycastHit hit;
		if (ui != null && Physics.Raycast(ui.ScreenPointToRay(ui.WorldToScreenPoint(button.transform.position)), out hit, Mathf.Infinity, 1 << LayerMask.NameToLayer("ui"))
			&& hit.transform != button.transform && hit.point.z < button.transform.position.z)
		{ output.WriteLine(name + " is behind " + hit.transform.name); EngineHost.Frame(); return; }
		button.Click();
		EngineHost.Frame();
	}

	// Fingers, separated by "+", that move at once: each down at its first point, moved through the rest (about 15
	// pixels a frame), held where it ends until all are there, then all lifted.
	static void Touch(string arg, TextWriter output)
	{
		List<List<Vector2>> fingers = new List<List<Vector2>>();
		foreach (string finger in arg.Split('+'))
		{
			List<Vector2> path = new List<Vector2>();
			foreach (string p in finger.Split((char[])null, StringSplitOptions.RemoveEmptyEntries))
			{
				string[] xy = p.Split(',');
				float x, y;
				if (xy.Length != 2 || !float.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
					|| !float.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
				{ output.WriteLine("touch needs points X,Y"); return; }
				Vector2 to = new Vector2(x, y);
				if (path.Count == 0) { path.Add(to); continue; }
				Vector2 from = path[path.Count - 1];
				int steps = Math.Max(1, (int)Math.Ceiling((to - from).magnitude / 15f));
				for (int i = 1; i <= steps; i++)
					path.Add(Vector2.Lerp(from, to, (float)i / steps));
			}
			if (path.Count == 0) { output.WriteLine("touch needs points X,Y"); return; }
			fingers.Add(path);
		}

		int frames = fingers.Max(f => f.Count);
		for (int i = 0; i <= frames; i++)
		{
			EngineHost.SetTouches(fingers.Select((f, id) => i == 0 ? new UnityEngine.Touch(id, f[0], TouchPhase.Began)
				: i == frames ? new UnityEngine.Touch(id, f[f.Count - 1], TouchPhase.Ended)
				: i < f.Count ? new UnityEngine.Touch(id, f[i], TouchPhase.Moved) { deltaPosition = f[i] - f[i - 1] }
				: new UnityEngine.Touch(id, f[f.Count - 1], TouchPhase.Stationary)).ToArray());
			EngineHost.Frame();
		}
		EngineHost.SetTouches();
		EngineHost.Frame();
	}

	// What a player would see: the scene, the panels that are in, the shown texts and buttons, the credits, the achievements.
	static void Screen(TextWriter output)
	{
		output.WriteLine("scene: " + Application.loadedLevelName);
		string panels = string.Join(", ", Found<UIPanelBase>().Select(p => p.name));
		if (panels != "") output.WriteLine("panels: " + panels);
		foreach (SpriteText t in Found<SpriteText>())
			if (!t.IsHidden() && t.Text != "")
				output.WriteLine("  " + t.name + ": " + t.Text.Replace("\n", " / "));
		string buttons = string.Join(", ", Found<UIButton>().Where(b => !b.IsHidden()).Select(b => b.TakesInput() ? b.name : b.name + " (off)"));
		if (buttons != "") output.WriteLine("buttons: " + buttons);
		Battlefield(output);
		CoreGame core = (CoreGame)UnityEngine.Object.FindObjectOfType(typeof(CoreGame));
		if (core != null && core.GameData != null) output.WriteLine("credits: " + core.GameData.Credits);
		// the platform's record of the achievements reported
		if (Social.Reports.Count > 0) output.WriteLine("achievements: " + string.Join(", ", Social.Reports.Select(r => r.id + " " + r.progress + "%").Distinct()));
	}

	// In a level: each team's silos and the missiles in flight, at their screen points.
	static void Battlefield(TextWriter output)
	{
		Camera cam = Camera.main;
		if (GameManager.instance == null || cam == null) return;
		Func<Component, string> at = c => { Vector3 p = cam.WorldToScreenPoint(c.transform.position); return Mathf.RoundToInt(p.x) + "," + Mathf.RoundToInt(p.y); };
		foreach (Team team in Found<Team>())
			output.WriteLine("silos of " + team.name + ": " + string.Join(" | ", team.GetComponentsInChildren<RocketBase>().Select(b => at(b) + " "
				+ (b.Nuked ? "destroyed" : b.Building ? "building" : !b.Deployed ? "empty" : b.Cooling ? "cooling" : "ready"))));
		List<Missile> flying = Found<Missile>().Where(m => !m.Exploding && !(m is Barrier)).ToList();
		if (flying.Count > 0)
			output.WriteLine("missiles: " + string.Join(" ", flying.Select(m => at(m) + (m.TeamID == GameManager.instance.PlayerID ? " (yours)" : ""))));
	}

	static IEnumerable<T> Found<T>() where T : UnityEngine.Object
	{
		return UnityEngine.Object.FindObjectsOfType(typeof(T)).Cast<T>();
	}

	// OnApplicationQuit to every object (the game saves there), then the host stops.
	static void Quit()
	{
		if (Finished) return;
		foreach (GameObject go in Found<GameObject>().ToList())
			go.SendMessage("OnApplicationQuit", SendMessageOptions.DontRequireReceiver);
		Finished = true;
	}
}
