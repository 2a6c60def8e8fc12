// Stand-in for EZ GUI / SpriteManager 2 sprites and texts: SpriteRoot, PackedSprite, SpriteText, UVAnimation, SpriteManager, UIManager, EZScreenPlacement.
using System.Collections.Generic;
using UnityEngine;

// A drawn sprite: keeps its colour, hidden flag, state and draw layer (nothing is drawn).
public class SpriteRoot : MonoBehaviour
{
	public Color color = Color.white;
	public bool hideAtStart;
	public bool managed;
	public int drawLayer;
	public int state;
	protected bool hidden;

	protected virtual void Start()
	{
		if (hideAtStart) Hide(true);
	}

	public virtual void Hide(bool tf) { hidden = tf; }
	public bool IsHidden() { return hidden; }
	public virtual void SetColor(Color c) { color = c; }
	public void SetDrawLayer(int layer) { drawLayer = layer; }
	public virtual void SetState(int s) { state = s; }
}

// A frame animation of a packed sprite: its length is its frame count over its frame rate.
[System.Serializable]
public class UVAnimation
{
	public string name;
	public float framerate = 15f;
	public int frameCount = 1;

	public int GetFrameCount() { return frameCount; }
	public float GetLength() { return framerate > 0f ? frameCount / framerate : 0f; }
}

// A sprite with named frame animations; remembers which one plays.
public class PackedSprite : SpriteRoot
{
	public UVAnimation[] animations = new UVAnimation[0];
	bool animating;
	int curAnim = -1;

	public int CurAnimIndex { get { return curAnim; } }
	public bool IsAnimating() { return animating; }

	public UVAnimation GetAnim(string name)
	{
		foreach (UVAnimation a in animations) if (a != null && a.name == name) return a;
		return null;
	}

	public void PlayAnim(int index)
	{
		if (index < 0 || index >= animations.Length) return;
		curAnim = index;
		animating = true;
	}

	public void PlayAnim(string name) { PlayAnim(System.Array.IndexOf(animations, GetAnim(name))); }
	public void PlayAnim(UVAnimation anim) { PlayAnim(System.Array.IndexOf(animations, anim)); }
	public void StopAnim() { animating = false; }
	public void RevertToStatic() { animating = false; curAnim = -1; }
}

// A text label: its text, colour and hidden flag.
public class SpriteText : MonoBehaviour
{
	public string text = "";
	public Color color = Color.white;
	bool hidden;

	public string Text { get { return text; } set { text = value ?? ""; } }
	public void Hide(bool tf) { hidden = tf; }
	public bool IsHidden() { return hidden; }
	public void SetColor(Color c) { color = c; }
}

// Holds the managed sprites of one batch.
public class SpriteManager : MonoBehaviour
{
	public List<SpriteRoot> sprites = new List<SpriteRoot>();

	public SpriteRoot AddSprite(GameObject go)
	{
		SpriteRoot s = go.GetComponent<SpriteRoot>();
		if (s != null && !sprites.Contains(s)) sprites.Add(s);
		return s;
	}

	public bool AlreadyAdded(SpriteRoot s) { return sprites.Contains(s); }
}

public class EZCameraSettings
{
	public Camera camera;
}

// The scene's UI root: its cameras and the switch that blocks all control input.
public class UIManager : MonoBehaviour
{
	static UIManager inst;
	public EZCameraSettings[] uiCameras = new EZCameraSettings[0];
	public bool blockInput;

	public static UIManager instance
	{
		get
		{
			if (inst == null) inst = (UIManager)FindObjectOfType(typeof(UIManager));
			if (inst == null) inst = new GameObject("UIManager").AddComponent<UIManager>();
			return inst;
		}
	}

	void Awake() { inst = this; }
}

// Where an object sits relative to the screen edges.
public class EZScreenPlacement : MonoBehaviour
{
	public enum HORIZONTAL_ALIGN { NONE, SCREEN_LEFT, SCREEN_RIGHT, SCREEN_CENTER, OBJECT }
	public enum VERTICAL_ALIGN { NONE, SCREEN_TOP, SCREEN_BOTTOM, SCREEN_CENTER, OBJECT }

	public class RelativeTo
	{
		public HORIZONTAL_ALIGN horizontal = HORIZONTAL_ALIGN.SCREEN_LEFT;
		public VERTICAL_ALIGN vertical = VERTICAL_ALIGN.SCREEN_TOP;
	}

	public Vector3 screenPos;
	public RelativeTo relativeTo = new RelativeTo();
}
