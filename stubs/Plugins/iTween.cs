// Stand-in for the iTween tweening plug-in: iTween, iTweenPath, iTweenEvent.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// One tween is one iTween component on its target, run in the frame loop in game time. It moves,
// scales, shakes or punches the transform, or tints the renderer's material, and at its end sends
// "oncomplete" to "oncompletetarget" (or its own object).
public class iTween : MonoBehaviour
{
	enum Prop { Position, Scale, Color }
	enum Motion { Tween, Shake, Punch }

	Prop prop;
	Motion motion;
	Hashtable args;
	Vector3 amount, from, to;
	Color colFrom, colTo;
	bool relative, local, alphaOnly, linearEase, started, stopped, paused;
	float time = 1f, delay, elapsed;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable h = new Hashtable();
		// With an odd count, this stub quietly drops the last argument, whereas iTween logs an
		// error.
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, "MoveTo", args); }
	public static void MoveTo(GameObject target, Vector3 position, float time) { Launch(target, "MoveTo", Hash("position", position, "time", time)); }
	public static void ShakePosition(GameObject target, Vector3 amount, float time) { Launch(target, "ShakePosition", Hash("amount", amount, "time", time)); }
	public static void ColorTo(GameObject target, Color color, float time) { Launch(target, "ColorTo", Hash("color", color, "time", time)); }
	public static void FadeTo(GameObject target, float alpha, float time) { Launch(target, "FadeTo", Hash("alpha", alpha, "time", time)); }

	// Starts the named tween (MoveTo, MoveBy, ScaleTo, ScaleBy, ShakePosition, PunchPosition,
	// PunchScale, ColorTo, FadeTo) on target with the given arguments.
	public static void Launch(GameObject target, string type, Hashtable args)
	{
		Hashtable a = new Hashtable();
		foreach (DictionaryEntry e in args) a[e.Key.ToString().ToLowerInvariant()] = e.Value;
		iTween t = target.AddComponent<iTween>();
		t.args = a;
		t.prop = type.StartsWith("Scale") || type == "PunchScale" ? Prop.Scale : type == "ColorTo" || type == "FadeTo" ? Prop.Color : Prop.Position;
		t.motion = type.StartsWith("Shake") ? Motion.Shake : type.StartsWith("Punch") ? Motion.Punch : Motion.Tween;
		t.relative = type.EndsWith("By");
		t.alphaOnly = type == "FadeTo";
		t.local = a["islocal"] is bool && (bool)a["islocal"];
		// This stub runs every ease type except linear on the same ease-out curve, while iTween
		// offers many ease types.
		t.linearEase = a["easetype"] != null && a["easetype"].ToString().ToLowerInvariant() == "linear";
		if (a["time"] != null) t.time = System.Convert.ToSingle(a["time"]);
		if (a["delay"] != null) t.delay = System.Convert.ToSingle(a["delay"]);
		// The path argument that iTween follows is never read here.
		object v = a["position"] ?? a["scale"] ?? a["amount"];
		if (v is Transform) v = ((Transform)v).position;
		if (v is Vector3) t.amount = (Vector3)v;
	}

	static void ForEach(GameObject target, System.Action<iTween> act)
	{
		foreach (iTween t in target.GetComponents<iTween>()) act(t);
	}

	public static void Stop(GameObject target) { ForEach(target, t => { t.stopped = true; Destroy(t); }); }
	public static void Pause(GameObject target) { ForEach(target, t => t.paused = true); }
	public static void Resume(GameObject target) { ForEach(target, t => t.paused = false); }

	Vector3 Value
	{
		get { return prop == Prop.Scale ? transform.localScale : local ? transform.localPosition : transform.position; }
		set { if (prop == Prop.Scale) transform.localScale = value; else if (local) transform.localPosition = value; else transform.position = value; }
	}

	/// <summary>
	/// Only this object's own renderer is tinted, while iTween also tints child objects by default.
	/// </summary>
	Material Mat { get { return renderer != null ? renderer.material : null; } }

	void Begin()
	{
		started = true;
		if (prop == Prop.Color)
		{
			colFrom = Mat != null ? Mat.color : Color.white;
			colTo = args["color"] is Color ? (Color)args["color"] : colFrom;
			if (alphaOnly) { colTo = colFrom; colTo.a = System.Convert.ToSingle(args["alpha"]); }
			return;
		}
		from = Value;
		to = relative ? (prop == Prop.Scale ? Vector3.Scale(from, amount) : from + amount) : amount;
	}

	void Update()
	{
		if (stopped || paused) return;
		if (!started)
		{
			delay -= Time.deltaTime;
			if (delay > 0f) return;
			Begin();
		}
		// Time advances by Time.deltaTime only, so the ignoretimescale argument has no effect
		// here.
		elapsed += Time.deltaTime;
		float p = time > 0f ? Mathf.Clamp01(elapsed / time) : 1f;
		float e = linearEase || p >= 1f ? p : 1f - Mathf.Pow(2f, -10f * p);
		if (prop == Prop.Color)
		{
			if (Mat != null) Mat.color = Color.Lerp(colFrom, colTo, e);
		}
		else if (motion == Motion.Tween) Value = Vector3.Lerp(from, to, e);
		else if (motion == Motion.Punch) Value = from + amount * Mathf.Sin(Mathf.PI * p);
		else Value = p >= 1f ? from : from + Vector3.Scale(amount * (1f - p), new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f)));
		if (p < 1f) return;
		stopped = true;
		Destroy(this);
		// Only oncomplete is sent, and the onstart and onupdate callbacks of iTween are ignored.
		string method = args["oncomplete"] as string;
		if (!string.IsNullOrEmpty(method))
		{
			GameObject target = args["oncompletetarget"] as GameObject ?? gameObject;
			target.SendMessage(method, args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
		}
	}
}

// A named path of nodes, registered by name while enabled.
public class iTweenPath : MonoBehaviour
{
	public static Dictionary<string, iTweenPath> paths = new Dictionary<string, iTweenPath>();

	public string pathName = "";
	public List<Vector3> nodes = new List<Vector3>();

	public int nodeCount { get { return nodes.Count; } }

	void OnEnable() { paths[pathName.ToLowerInvariant()] = this; }
}

// A tween set up ahead on an object, played by name.
public class iTweenEvent : MonoBehaviour
{
	public string tweenName = "";
	public string type = "MoveTo";
	public Hashtable values = new Hashtable();

	public static iTweenEvent GetEvent(GameObject obj, string tweenName)
	{
		foreach (iTweenEvent e in obj.GetComponents<iTweenEvent>())
			if (e.tweenName == tweenName) return e;
		throw new System.ArgumentException("No iTweenEvent named " + tweenName + " on " + obj.name);
	}

	public void Play() { iTween.Launch(gameObject, type, values); }
}
