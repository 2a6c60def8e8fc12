// Stand-in for EZ GUI's EZAnimation family: FadeSprite, FadeText, AnimatePosition, AnimateRotation, AnimateScale, PunchScale, Shake.
using System.Collections.Generic;
using UnityEngine;

// Changes a subject from a start value to an end value over its duration, in real time, after a
// delay. Mode To goes from the current value, From goes back to it, FromTo and the two-value
// starters go from the first value to the second, By adds the value (scales and colours: multiply).
// A negative duration loops back and forth until Stop. startDelegate hears the start,
// completion delegate the end.
public abstract class EZAnimation
{
	public enum ANIM_MODE { To, From, FromTo, By }
	public delegate float Interpolator(float time, float start, float delta, float duration);
	public delegate void CompletionDelegate(EZAnimation anim);

	public bool running;
	protected ANIM_MODE mode;
	protected bool twoValues;
	protected Interpolator interp;
	protected float duration, delay;
	protected bool loop;
	CompletionDelegate startDel, doneDel;
	float elapsed;
	bool started;

	public float ElapsedTime { get { return elapsed; } }
	public abstract object GetSubject();

	public static float linear(float t, float b, float c, float d) { return c * t / d + b; }

	public static float quadraticInOut(float t, float b, float c, float d)
	{
		t /= d / 2f;
		if (t < 1f) return c / 2f * t * t + b;
		t -= 1f;
		return -c / 2f * (t * (t - 2f) - 1f) + b;
	}

	static float bounceOut(float t, float b, float c, float d)
	{
		t /= d;
		if (t < 1f / 2.75f) return c * (7.5625f * t * t) + b;
		if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return c * (7.5625f * t * t + 0.75f) + b; }
		if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return c * (7.5625f * t * t + 0.9375f) + b; }
		t -= 2.625f / 2.75f;
		return c * (7.5625f * t * t + 0.984375f) + b;
	}

	public static float bounceIn(float t, float b, float c, float d) { return c - bounceOut(d - t, 0f, c, d) + b; }

	protected void Begin(ANIM_MODE m, bool two, Interpolator i, float dur, float del, CompletionDelegate startDelegate, CompletionDelegate completion)
	{
		mode = m; twoValues = two; interp = i ?? linear;
		loop = dur < 0f; duration = Mathf.Abs(dur); delay = del;
		startDel = startDelegate; doneDel = completion;
		running = true;
		EZAnimRunner.Add(this);
		if (delay <= 0f) Start();
	}

	void Start()
	{
		started = true;
		CaptureStart();
		Apply(0f);
		if (startDel != null) startDel(this);
	}

	// One step of dt real seconds; false when it is over.
	internal bool Step(float dt)
	{
		if (!running) return false;
		if (!SubjectAlive()) { running = false; return false; }
		if (!started)
		{
			delay -= dt;
			if (delay > 0f) return true;
			Start();
			if (!running) return false;
			dt = -delay;
		}
		elapsed += dt;
		if (loop)
		{
			float cycle = duration > 0f ? elapsed % (2f * duration) : 0f;
			Apply(cycle > duration ? 2f * duration - cycle : cycle);
			return true;
		}
		if (elapsed < duration) { Apply(elapsed); return true; }
		Apply(duration);
		running = false;
		if (doneDel != null) doneDel(this);
		return false;
	}

	public void Stop() { running = false; }
	public void _cancel() { running = false; }

	protected float Lerp(float s, float e, float t) { return duration > 0f ? interp(t, s, e - s, duration) : e; }
	protected Vector3 Lerp(Vector3 s, Vector3 e, float t) { return new Vector3(Lerp(s.x, e.x, t), Lerp(s.y, e.y, t), Lerp(s.z, e.z, t)); }
	protected Color Lerp(Color s, Color e, float t) { return new Color(Lerp(s.r, e.r, t), Lerp(s.g, e.g, t), Lerp(s.b, e.b, t), Lerp(s.a, e.a, t)); }

	// Start and end from the current value, the given value(s) and the mode.
	protected void Ends<T>(T current, T a, T b, System.Func<T, T, T> by, out T start, out T end)
	{
		if (twoValues) { start = a; end = b; return; }
		switch (mode)
		{
			case ANIM_MODE.From: start = a; end = current; break;
			case ANIM_MODE.By: start = current; end = by(current, a); break;
			default: start = current; end = a; break;
		}
	}

	protected abstract bool SubjectAlive();
	protected abstract void CaptureStart();
	protected abstract void Apply(float t);

	protected static Color Mul(Color x, Color y) { return new Color(x.r * y.r, x.g * y.g, x.b * y.b, x.a * y.a); }
	protected static Vector3 Mul(Vector3 x, Vector3 y) { return new Vector3(x.x * y.x, x.y * y.y, x.z * y.z); }
}

// Base of the fades: the colour of a sprite or of a text.
public abstract class ColorAnimation : EZAnimation
{
	protected Color a, b, start, end;

	protected abstract Color Current { get; set; }
	protected override void CaptureStart() { Ends(Current, a, b, Mul, out start, out end); }
	protected override void Apply(float t) { Current = Lerp(start, end, t); }

	protected static T Fade<T>(T anim, ANIM_MODE mode, Color first, Color second, bool two, Interpolator interp, float duration, float delay, CompletionDelegate startDel, CompletionDelegate del) where T : ColorAnimation
	{
		anim.a = first; anim.b = second;
		anim.Begin(mode, two, interp, duration, delay, startDel, del);
		return anim;
	}
}

public class FadeSprite : ColorAnimation
{
	SpriteRoot sprite;

	public override object GetSubject() { return sprite; }
	protected override bool SubjectAlive() { return sprite != null; }
	protected override Color Current { get { return sprite.color; } set { sprite.SetColor(value); } }

	public static FadeSprite Do(SpriteRoot sprite, ANIM_MODE mode, Color value, Interpolator interp, float duration, float delay, CompletionDelegate startDel, CompletionDelegate del)
	{ return Fade(new FadeSprite { sprite = sprite }, mode, value, value, false, interp, duration, delay, startDel, del); }

	public static FadeSprite Do(SpriteRoot sprite, ANIM_MODE mode, Color startValue, Color endValue, Interpolator interp, float duration, float delay, CompletionDelegate startDel, CompletionDelegate del)
	{ return Fade(new FadeSprite { sprite = sprite }, mode, startValue, endValue, true, interp, duration, delay, startDel, del); }
}

public class FadeText : ColorAnimation
{
	SpriteText text;

	public override object GetSubject() { return text; }
	protected override bool SubjectAlive() { return text != null; }
	protected override Color Current { get { return text.color; } set { text.SetColor(value); } }

	public static FadeText Do(SpriteText text, ANIM_MODE mode, Color value, Interpolator interp, float duration, float delay, CompletionDelegate startDel, CompletionDelegate del)
	{ return Fade(new FadeText { text = text }, mode, value, value, false, interp, duration, delay, startDel, del); }

	public static FadeText Do(SpriteText text, ANIM_MODE mode, Color startValue, Color endValue, Interpolator interp, float duration, float delay, CompletionDelegate startDel, CompletionDelegate del)
	{ return Fade(new FadeText { text = text }, mode, startValue, endValue, true, interp, duration, delay, startDel, del); }
}

// Base of the animations of a GameObject's transform.
public abstract class TransformAnimation : EZAnimation
{
	protected GameObject subject;
	protected Vector3 a, b, start, end;
	protected float count;

	public override object GetSubject() { return subject; }
	protected override bool SubjectAlive() { return subject != null; }
	protected abstract Vector3 Current { get; set; }
	protected virtual Vector3 By(Vector3 x, Vector3 y) { return x + y; }
	protected override void CaptureStart() { Ends(Current, a, b, By, out start, out end); }
	protected override void Apply(float t) { Current = Lerp(start, end, t); }

	protected static T Make<T>(GameObject go, ANIM_MODE mode, Vector3 first, Vector3 second, bool two, Interpolator interp, float duration, float delay, CompletionDelegate startDel, CompletionDelegate del, float count = 0f) where T : TransformAnimation, new()
	{
		T anim = new T();
		anim.subject = go; anim.a = first; anim.b = second; anim.count = count;
		anim.Begin(mode, two, interp, duration, delay, startDel, del);
		return anim;
	}
}

public class AnimatePosition : TransformAnimation
{
	protected override Vector3 Current { get { return subject.transform.localPosition; } set { subject.transform.localPosition = value; } }

	public static AnimatePosition Do(GameObject go, ANIM_MODE mode, Vector3 value, Interpolator interp, float duration, float delay, CompletionDelegate startDel, CompletionDelegate del)
	{ return Make<AnimatePosition>(go, mode, value, value, false, interp, duration, delay, startDel, del); }

	public static AnimatePosition Do(GameObject go, ANIM_MODE mode, Vector3 startValue, Vector3 endValue, Interpolator interp, float duration, float delay, CompletionDelegate startDel, CompletionDelegate del)
	{ return Make<AnimatePosition>(go, mode, startValue, endValue, true, interp, duration, delay, startDel, del); }
}

public class AnimateRotation : TransformAnimation
{
	protected override Vector3 Current { get { return subject.transform.localEulerAngles; } set { subject.transform.localEulerAngles = value; } }

	public static AnimateRotation Do(GameObject go, ANIM_MODE mode, Vector3 value, Interpolator interp, float duration, float delay, CompletionDelegate startDel, CompletionDelegate del)
	{ return Make<AnimateRotation>(go, mode, value, value, false, interp, duration, delay, startDel, del); }

	public static AnimateRotation Do(GameObject go, ANIM_MODE mode, Vector3 startValue, Vector3 endValue, Interpolator interp, float duration, float delay, CompletionDelegate startDel, CompletionDelegate del)
	{ return Make<AnimateRotation>(go, mode, startValue, endValue, true, interp, duration, delay, startDel, del); }
}

public class AnimateScale : TransformAnimation
{
	protected override Vector3 Current { get { return subject.transform.localScale; } set { subject.transform.localScale = value; } }
	protected override Vector3 By(Vector3 x, Vector3 y) { return Mul(x, y); }

	public static AnimateScale Do(GameObject go, ANIM_MODE mode, Vector3 value, Interpolator interp, float duration, float delay, CompletionDelegate startDel, CompletionDelegate del)
	{ return Make<AnimateScale>(go, mode, value, value, false, interp, duration, delay, startDel, del); }

	public static AnimateScale Do(GameObject go, ANIM_MODE mode, Vector3 startValue, Vector3 endValue, Interpolator interp, float duration, float delay, CompletionDelegate startDel, CompletionDelegate del)
	{ return Make<AnimateScale>(go, mode, startValue, endValue, true, interp, duration, delay, startDel, del); }
}

// Swells the scale by the magnitude and back again over the duration.
public class PunchScale : TransformAnimation
{
	protected override Vector3 Current { get { return subject.transform.localScale; } set { subject.transform.localScale = value; } }
	protected override void Apply(float t)
	{
		float k = duration > 0f && t < duration ? Mathf.Sin(Mathf.PI * t / duration) : 0f;
		Current = start + a * k;
	}

	public static PunchScale Do(GameObject go, Vector3 magnitude, float duration, float delay, CompletionDelegate startDel, CompletionDelegate del)
	{ return Make<PunchScale>(go, ANIM_MODE.To, magnitude, magnitude, false, linear, duration, delay, startDel, del); }

	protected override void CaptureStart() { start = Current; }
}

// Shakes the position oscillations times over the duration by up to the magnitude, then puts it back.
public class Shake : TransformAnimation
{
	protected override Vector3 Current { get { return subject.transform.localPosition; } set { subject.transform.localPosition = value; } }
	protected override void CaptureStart() { start = Current; }
	protected override void Apply(float t)
	{
		float k = duration > 0f && t < duration ? Mathf.Sin(2f * Mathf.PI * count * t / duration) * (1f - t / duration) : 0f;
		Current = start + a * k;
	}

	public static Shake Do(GameObject go, Vector3 magnitude, float oscillations, float duration, float delay, CompletionDelegate startDel, CompletionDelegate del)
	{ return Make<Shake>(go, ANIM_MODE.By, magnitude, magnitude, false, linear, duration, delay, startDel, del, oscillations); }
}

// Steps every running EZAnimation once a frame, by the real time passed.
class EZAnimRunner : MonoBehaviour
{
	static EZAnimRunner runner;
	readonly List<EZAnimation> anims = new List<EZAnimation>();
	float last;

	internal static void Add(EZAnimation anim)
	{
		if (runner == null)
		{
			GameObject go = new GameObject("EZAnimRunner");
			DontDestroyOnLoad(go);
			runner = go.AddComponent<EZAnimRunner>();
			runner.last = Time.realtimeSinceStartup;
		}
		runner.anims.Add(anim);
	}

	void Update()
	{
		float dt = Time.realtimeSinceStartup - last;
		last = Time.realtimeSinceStartup;
		foreach (EZAnimation a in anims.ToArray())
			if (!a.Step(dt)) anims.Remove(a);
	}
}
