// The scenes the game loads by name, each built as Unity would load it: its objects, their scripts and inspector fields.
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	// Build order: company_splash (0, holds CoreGame), level_select (1, the main menu), loading, dialogue,
	// duel_select, then each region's level scene and each mission scene the level data names.
	public static void RegisterAll()
	{
		EngineHost.RegisterScene("company_splash", Splash);
		EngineHost.RegisterScene("level_select", Menu);
		EngineHost.RegisterScene("loading", Loading);
		EngineHost.RegisterScene("dialogue", Dialogue);
		EngineHost.RegisterScene("duel_select", Duel);
		List<string> missions = new List<string>();
		foreach (LevelDetail level in new LevelData().Levels)
		{
			string name = level.LevelName;
			EngineHost.RegisterScene(name, () => Level(name));
			foreach (LevelMission m in level.Missions)
				if (!missions.Contains(m.LevelName)) missions.Add(m.LevelName);
		}
		foreach (string m in missions)
		{
			string name = m;
			EngineHost.RegisterScene(name, () => MissionScene(name));
		}
	}

	// Loads the first scene and runs its first frame.
	public static void Start()
	{
		Commands.Finished = false;
		Application.LoadLevel(0);
		EngineHost.Frame();
	}

	// ---- shapes used throughout

	internal static GameObject Go(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	internal static T Add<T>(string name, Transform parent = null, float x = 0, float y = 0, float z = 0) where T : Component
	{
		return Go(name, parent, x, y, z).AddComponent<T>();
	}

	internal static SpriteText Text(string name, Transform parent, string text = "", float x = 0, float y = 0)
	{
		SpriteText t = Add<SpriteText>(name, parent, x, y);
		t.Text = text;
		return t;
	}

	internal static T Button<T>(string name, Transform parent, MonoBehaviour target, string method, float x = 0, float y = 0) where T : UIButton
	{
		T b = Add<T>(name, parent, x, y);
		b.scriptWithMethodToInvoke = target;
		b.methodToInvoke = method ?? "";
		return b;
	}

	internal static UIButton Button(string name, Transform parent, MonoBehaviour target, string method, float x = 0, float y = 0)
	{
		return Button<UIButton>(name, parent, target, method, x, y);
	}

	// A control of type B whose own script S, added beside it, hears its presses.
	internal static S Scripted<B, S>(string name, Transform parent, string method, float x = 0, float y = 0) where B : UIButton where S : MonoBehaviour
	{
		B b = Add<B>(name, parent, x, y);
		S s = b.gameObject.AddComponent<S>();
		b.scriptWithMethodToInvoke = s;
		b.methodToInvoke = method;
		return s;
	}

	// A sprite with one frame animation per name (8 frames at 16 a second) so PlayAnim and animation lengths work.
	internal static PackedSprite Sprite(string name, Transform parent, params string[] anims)
	{
		PackedSprite s = Add<PackedSprite>(name, parent);
		s.animations = Anims(anims);
		return s;
	}

	// A prefab that is one sprite.
	internal static PackedSprite PSprite(string name, params string[] anims)
	{
		PackedSprite s = Prefab(name).AddComponent<PackedSprite>();
		s.animations = Anims(anims);
		return s;
	}

	static UVAnimation[] Anims(string[] names)
	{
		return Array.ConvertAll(names, a => new UVAnimation { name = a, frameCount = 8, framerate = 16 });
	}

	internal static GameObject Prefab(string name)
	{
		return EngineHost.NewPrefab(name);
	}

	// Prefabs are assets: made once and kept (until the host's Reset destroys them).
	static readonly Dictionary<string, UnityEngine.Object> assets = new Dictionary<string, UnityEngine.Object>();
	internal static T Asset<T>(string key, Func<T> make) where T : UnityEngine.Object
	{
		UnityEngine.Object o;
		if (!assets.TryGetValue(key, out o) || o == null) assets[key] = o = make();
		return (T)o;
	}

	internal static Camera Cam(string name, Transform parent, string tag, float z, float depth = 0)
	{
		Camera c = Add<Camera>(name, parent, 0, 0, z);
		c.gameObject.tag = tag;
		c.orthographic = true;
		c.orthographicSize = 110;
		c.depth = depth;
		return c;
	}

	// EZ GUI's root: the UI camera (named UICamera, as scripts find it) and the UIManager that holds it.
	internal static Camera UiRoot()
	{
		Camera ui = Cam("UICamera", null, "Untagged", -50, 1);
		ui.clearFlags = CameraClearFlags.Depth;
		UIManager m = Add<UIManager>("UIManager");
		m.uiCameras = new[] { new EZCameraSettings { camera = ui } };
		return ui;
	}

	// The bring-in and dismiss hooks of a panel, as its inspector wires them to its script.
	internal static void PanelHooks(UIPanelBase panel, Action beginIn, Action endIn, Action beginOut, Action endOut)
	{
		panel.AddTransitionStartDelegate((p, t) => { Action a = t.BringsIn ? beginIn : beginOut; if (a != null) a(); });
		panel.AddTransitionEndDelegate((p, t) => { Action a = t.BringsIn ? endIn : endOut; if (a != null) a(); });
	}

	static MeshRenderer Quad(string name, Transform parent, float x = 0, float y = 0, float z = 0)
	{
		MeshRenderer r = Add<MeshRenderer>(name, parent, x, y, z);
		r.material = new Material();
		return r;
	}

	// ---- company_splash: CoreGame, kept for the whole run, and the company shot that leads to the menu.
	static void Splash()
	{
		Cam("Main Camera", null, "MainCamera", -100);
		CoreGame core = Add<CoreGame>("CoreGame");
		core.gameObject.AddComponent<PurchaseEventListener>();
		CameraShot shot = Add<CameraShot>("CompanyShot");
		shot.Life = 1.0f;
		shot.Animations = new List<Animation>();
		shot.gameObject.AddComponent<FadeInOut>();
		// Scene objects reach CoreGame through Instance, which binds the scene's one on first use.
		CoreGame bound = CoreGame.Instance;
	}

	// ---- loading: hands over to the level manager.
	static void Loading()
	{
		Cam("Main Camera", null, "MainCamera", -100);
		LoadingLevel l = Add<LoadingLevel>("LoadingLevel");
		l.loadingText = Add<GUIText>("LoadingText", l.transform);
	}

	// ---- dialogue: the speakers (named as the dialogue text names them), the dialogue player with the game's
	// dialogue text, and the game manager it asks which dialogue to play (switched off: no game runs here).
	static void Dialogue()
	{
		Camera cam = Cam("Main Camera", null, "MainCamera", -100);
		cam.gameObject.AddComponent<FadeInOut>();
		UiRoot();
		GameManager gm = Add<GameManager>("GameManager");
		gm.gui = Add<GUIManager>("GUI");
		gm.gui.gameObject.active = false;
		gm.enabled = gm.GetComponent<MyLineManager>().enabled = false;
		foreach (string who in new[] { "Character1", "Character2" })
		{
			Character c = Add<Character>(who, null, who == "Character1" ? -60 : 60, -40);
			c.Chat = Add<ChatBubble>("ChatBubble", c.transform, 0, 40);
			Text("BubbleText", c.Chat.transform);
		}
		Add<Dialogue>("Dialogue").dialogues = new[] { Asset("dialogues", () => {
			using (System.IO.StreamReader r = new System.IO.StreamReader(typeof(Scenes).Assembly.GetManifestResourceStream("dialogues.xml")))
				return new TextAsset(r.ReadToEnd()); }) };
	}
}
