// The in-level GUI prefab: GUIManager, EffectsManager and SoundManager on its root, every part GUIManager names below it.
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Needs the kit's five player rockets already built, because the default build unit and the
	/// unit buttons read them; the kit builder calls this only after making them. The level's
	/// battlefield setup instantiates the returned root and reads its GUIManager, and the tutorial
	/// setup takes the help arrow from it, so the root must keep that component.
	/// </summary>
	static GameObject GuiPrefab(Kit k)
	{
		GameObject root = Prefab("GUI");
		Transform t = root.transform;
		GUIManager gui = root.AddComponent<GUIManager>();
		Effects(root.AddComponent<EffectsManager>(), t);
		root.AddComponent<SoundManager>();
		gui.DefaultBuildUnit = k.Missile.transform;
		gui.SM = Add<SpriteManager>("SpriteManager", t);
		gui.ScreenOverlay = Sprite("ScreenOverlay", t);
		gui.CoinsPrefab = PSprite("Coins");
		gui.HelpArrowPrefab = Prefab("HelpArrow").AddComponent<HelperArrow>();
		gui.HelpArrowPrefab.gameObject.AddComponent<PackedSprite>();

		InfoBar info = Add<PackedSprite>("InfoBar", t).gameObject.AddComponent<InfoBar>();
		info.TransitionTime = 0.5f;
		info.StartEndRange = new Vector2(-500, 0);
		info.TitleText = Text("InfoTitle", info.transform, "", 0, 10);
		info.MessageText = Text("InfoMessage", info.transform);
		gui.Info = info;

		Player1HUD p1 = Add<Player1HUD>("Player1HUD", t);
		p1.CountdownText = Text("CountdownText", p1.transform, "--");
		p1.FundsText = Text("FundsText", p1.transform);
		p1.WaveLabel = Text("WaveLabel", p1.transform);
		p1.ProgressBar = Add<UIProgressBar>("WaveProgress", p1.transform);
		// The fast button's own UIButton calls FastWave on the WaveSkip beside it, while the skip
		// button, a sibling under the HUD, calls SkipWave on that same WaveSkip; both routes share
		// one component.
		UIButton fast = Add<UIButton>("FastButton", p1.transform);
		WaveSkip skip = fast.gameObject.AddComponent<WaveSkip>();
		fast.scriptWithMethodToInvoke = skip;
		fast.methodToInvoke = "FastWave";
		skip.MultiplierText = Text("MultiplierText", fast.transform);
		skip.SkipButton = Button("SkipWaveButton", p1.transform, skip, "SkipWave");
		p1.WaveSkip = fast.gameObject;
		// This PauseButton is handed on to the pause menu, whose resume button calls the same
		// Clicked, so pausing and resuming go through one method.
		PauseButton pause = Scripted<UIButton, PauseButton>("PauseButton", p1.transform, "Clicked");
		pause.gameObject.AddComponent<AudioSource>();
		gui.Player1 = p1;
		gui.Player2 = Add<Player2HUD>("Player2HUD", t);

		gui.PauseMenu = PauseMenu(t, pause);
		gui.GameOverObject = GameOver(t);
		gui.TickerTape = Add<Ticker>("TickerTape", t);
		gui.TickerTape.TickerText = Text("TickerText", gui.TickerTape.transform);
		gui.MessageBar = Text("MessageBar", t).gameObject.AddComponent<MessageBar>();
		gui.MessageBar.TransitionTime = 0.3f;
		gui.MessageBar.ActiveLocation = 20;
		gui.MissionsInfo = Add<PackedSprite>("MissionBar", t).gameObject.AddComponent<MissionBar>();
		gui.MissionsInfo.MessageText = Text("MissionText", gui.MissionsInfo.transform);
		gui.MissionUpdate = Add<MissionUpdate>("MissionUpdate", t);
		gui.MissionUpdate.TopText = Text("MissionUpdateTop", gui.MissionUpdate.transform);
		gui.MissionUpdate.BottomText = Text("MissionUpdateBottom", gui.MissionUpdate.transform);
		gui.LifeBar = Add<LifeBar>("LifeBar", t);
		gui.LifeBar.LifeCountText = Text("LifeCountText", gui.LifeBar.transform);
		gui.TimerBox = Add<TimerBox>("TimerBox", t);
		gui.TimerBox.TimeText = Text("TimeText", gui.TimerBox.transform);
		gui.ScoreBoard = Add<ScoreBoard>("ScoreBoard", t);
		gui.ScoreBoard.ScoreText = Text("ScoreText", gui.ScoreBoard.transform, "0");
		gui.Items = Items(t);
		gui.HUDObject = Add<UnitHUD>("UnitHUD", t);
		// The order here matches the unit manager's catalogue of available units. Each button is
		// named from the rocket's UnitName, for example "MissileButton" or "SplitterButton", and
		// these are the names the click command matches.
		foreach (Rocket r in new[] { k.Missile, k.Splitter, k.Teleporter, k.BigBoy, k.Remover })
		{
			UIRadioBtn b = Add<UIRadioBtn>(r.UnitName + "Button", gui.HUDObject.transform);
			// All five share radio group 1, so EZ GUI keeps at most one of them selected at a
			// time.
			b.radioGroup = 1;
			b.gameObject.AddComponent<UnitButton>().Unit = r;
		}
		return root;
	}

	static void Effects(EffectsManager fx, Transform t)
	{
		fx.TeleportFX = Effect("TeleportEffect");
		fx.BoostFX = Effect("BoostEffect");
		fx.WarningIcon = PSprite("WarningIcon");
		fx.WarningIcon.gameObject.AddComponent<WarningIcon>();
		GameObject cost = Prefab("BuildCost");
		Text("BuildCostText", cost.transform).gameObject.AddComponent<BuildCostText>();
		fx.BuildCostFX = cost.transform;
		fx.RocketExplosionFX = PSprite("Explosion", "explode").gameObject.AddComponent<Explosion>();
		// A single size entry: every explosion starts at scale 1, with a variation of 0.25.
		fx.RocketExplosionFX.ExplosionSizes = new[] { new Explosion.ExplosionType { StartingScale = 1, ScaleVariation = 0.25f } };
		// Unlike the other effects, which are free-standing prefabs, this one is created as a
		// child of the GUI root and is kept with it.
		fx.ExplosionRadius = Add<ExplosionRadius>("ExplosionRadius", t);
		fx.ExplosionRadius.LineMaterial = new Material();
		GameObject note = Prefab("NotificationIcon");
		note.AddComponent<PackedSprite>();
		note.AddComponent<FollowTargetOffet>();
		note.AddComponent<Animation>().clip = new AnimationClip { name = "notify", length = 1 };
		fx.NotificationIcon = note.transform;
		fx.Flash = Add<PackedSprite>("ScreenFlash", t).gameObject.AddComponent<ScreenFlash>();
		fx.ComboText = Text("ComboText", t);
		// Hidden from the start; it stays hidden until the effects code shows it.
		fx.ComboText.Hide(true);
		fx.EyesPrefab = PSprite("Eyes").gameObject.AddComponent<Eyes>();
		fx.ExplodeEffect = PSprite("BaseExplosion", "explode");
	}

	// The pause menu: resume and help, the help button and text box it makes.
	static PauseMenu PauseMenu(Transform t, PauseButton pause)
	{
		PauseMenu menu = Add<PauseMenu>("PauseMenu", t);
		AnimatedButton("ResumeButton", menu.transform, pause, "Clicked", 20);
		AnimatedButton("HelpButton", menu.transform, menu, "ShowHelp", -20);
		GameObject help = Prefab("ContextHelpButton");
		UIButton hb = help.AddComponent<UIButton>();
		// The button targets a component on its own prefab, and Unity remaps that reference when
		// the prefab is instantiated, so each copy calls its own Clicked.
		menu.BaseHelpButtonPrefab = help.AddComponent<ContextHelpButton>();
		hb.scriptWithMethodToInvoke = menu.BaseHelpButtonPrefab;
		hb.methodToInvoke = "Clicked";
		TextBox box = Prefab("HelpTextBox").AddComponent<TextBox>();
		box.TitleText = Text("HelpTitle", box.transform);
		box.ContentText = Text("HelpContent", box.transform);
		// Centred at 0,-30 under the text box, it calls the box's Close.
		Button("CloseHelpButton", box.transform, box, "Close", 0, -30);
		menu.HelpTextBox = box;
		return menu;
	}

	static UIButton AnimatedButton(string name, Transform parent, MonoBehaviour target, string method, float y)
	{
		// Always horizontally centred (x = 0); only the height varies from call to call.
		UIButton b = Button(name, parent, target, method, 0, y);
		b.gameObject.AddComponent<AnimateButton>();
		return b;
	}

	// The end of a game: the result texts, continue (wired in the scene) and replay.
	static GameOverScreen GameOver(Transform t)
	{
		GameOverScreen g = Add<GameOverScreen>("GameOver", t);
		Transform gt = g.transform;
		g.GameOverText = Text("GameOverText", gt, "", 0, 80);
		g.WinnerText = Text("WinnerText", gt, "", 0, 60);
		g.ScoreText = Text("ScoreText", gt, "", 0, 20);
		g.CreditsText = Text("CreditsEarnedText", gt, "", 0, 0);
		// Left with no target or method on purpose: the battlefield setup finds this object by the
		// name "ContinueButton" and wires it to the game manager's ExitLevel, so renaming it
		// breaks that lookup.
		UIButton next = AnimatedButton("ContinueButton", gt, null, null, -40);
		g.ContinueButtonText = Text("ContinueButtonText", next.transform, "CONTINUE");
		// The method name is set now, but the target is filled in on the next line with a
		// ReplayLevel added to the button's own object.
		UIButton replay = AnimatedButton("ReplayButton", gt, null, "Clicked", -70);
		replay.scriptWithMethodToInvoke = replay.gameObject.AddComponent<ReplayLevel>();
		g.ReplayButton = replay.transform;
		return g;
	}

	// The specials: nuke, repair, reset, each shown when bought or picked up.
	static ItemManager Items(Transform t)
	{
		ItemManager items = Add<ItemManager>("Items", t);
		items.NukeButton = Special("NukeButton", items.transform, EPurchaseID.SPECIAL_NUKE);
		items.NukeButton.MegaNukePrefab = PSprite("MegaNuke").transform;
		items.RepairButton = Special("RepairButton", items.transform, EPurchaseID.SPECIAL_REPAIR);
		items.ResetButton = Special("ResetButton", items.transform, EPurchaseID.SPECIAL_RESET);
		// in a row along the bottom in portrait, in a column at the right in landscape
		SpecialButton[] specials = { items.NukeButton, items.RepairButton, items.ResetButton };
		// For i = 0..2, portrait gives (-60,-180), (0,-180) and (60,-180): a row. Landscape gives
		// (130,-60), (130,0) and (130,60): a column.
		for (int i = 0; i < specials.Length; i++)
			Place(specials[i].gameObject, new Vector3(-60 + 60 * i, -180, 0), new Vector3(130, -60 + 60 * i, 0));
		items.NukeIconPrefab = PSprite("NukeIcon");
		items.RepairIconPrefab = PSprite("RepairIcon");
		items.ResetIconPrefab = PSprite("ResetIcon");
		items.CoinsIconPrefab = PSprite("CoinsIcon");
		return items;
	}

	// Where an object stands in each layout.
	static void Place(GameObject go, Vector3 portrait, Vector3 landscape)
	{
		// Each entry's id is the int value of a LayoutNames member, the same id the battlefield
		// gives its two Layout objects. An object is therefore placed only for portrait and
		// landscape-right.
		LayoutStorage s = go.AddComponent<LayoutStorage>();
		s.storageList.Add(new LayoutStorage.Storage { id = (int)LayoutNames.PORTRAIT, StoredPosition = portrait, StoredRotation = Quaternion.identity });
		s.storageList.Add(new LayoutStorage.Storage { id = (int)LayoutNames.LANDSCAPE_RIGHT, StoredPosition = landscape, StoredRotation = Quaternion.identity });
	}

	static SpecialButton Special(string name, Transform parent, EPurchaseID id)
	{
		// The UIButton calls Execute on the SpecialButton, and SpecialID decides which of the
		// three specials that button stands for.
		SpecialButton s = Scripted<UIButton, SpecialButton>(name, parent, "Execute");
		s.SpecialID = id;
		return s;
	}
}
