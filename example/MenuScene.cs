// The main menu scene (level_select): its panels, the region list, the store and the credit packs.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	static void Menu()
	{
		Cam("Main Camera", null, "MainCamera", -100);
		UiRoot();

		GameObject menuGo = Go("Menu");
		Menu menu = menuGo.AddComponent<Menu>();
		menuGo.AddComponent<PurchaseManager>();
		menu.missileCountText = Text("MissileCountText", menuGo.transform, "", 0, 150);
		// the online count's address: the code's own unless SCORES_URL names another
		string scores = System.Environment.GetEnvironmentVariable("SCORES_URL");
		// The Menu keeps its own highscoreUrl unless the variable is set to a non-empty value.
		if (!string.IsNullOrEmpty(scores)) menu.highscoreUrl = scores;
		// a screen-wide collider on the UI layer, between the question (brought to z -10) and the menu
		menu.InputBlocker = Go("InputBlocker", menuGo.transform, 0, 0, -5);
		menu.InputBlocker.layer = LayerMask.NameToLayer("ui");
		// The orthographic size of 110 makes the view 220 units tall, so a 2000 by 2000 box covers
		// the whole screen at any aspect ratio. It starts switched off.
		menu.InputBlocker.AddComponent<BoxCollider>().size = new Vector3(2000, 2000, 1);
		menu.InputBlocker.SetActive(false);
		menu.ScreenOverlay = Quad("ScreenOverlay", menuGo.transform, 0, 0, 5);
		menu.ScreenOverlay.gameObject.SetActive(false);
		// Asset caches this prefab under the "MultiReason" key, so the lambda runs only on the
		// first load of the menu or after the cached object is destroyed. Later menu loads reuse
		// it.
		menu.MultiReason = Asset("MultiReason", () => {
			Transform reason = Prefab("MultiReason").transform;
			Text("MultiReasonText", reason, "Duels need a second player");
			return reason; });

		// the yes/no question panel, pushed back until a question comes
		UIButton question = Add<UIButton>("QuestionPanel", menuGo.transform, 0, 0, 20);
		menu.QuestionPanel = question;
		QuestionPanel qp = question.gameObject.AddComponent<QuestionPanel>();
		qp.QuestionText = Text("QuestionText", question.transform);
		// The yes and no buttons call the Menu's AnswerTrue and AnswerFalse. They sit at x -40 and
		// 40, both at y -40.
		qp.YesButton = Button("YesButton", question.transform, menu, "AnswerTrue", -40, -40).gameObject;
		qp.NoButton = Button("NoButton", question.transform, menu, "AnswerFalse", 40, -40).gameObject;
		// This switches off the panel and every child, including both buttons and the text.
		question.gameObject.SetActiveRecursively(false);

		// the credits, always on top
		GameObject credits = Text("CreditsText", null, "0", 80, 190).gameObject;
		credits.AddComponent<CreditsText>();
		// the money button beside them, on every panel: store and credit packs in turn
		Button("StoreButton", credits.transform, menu, "ClickedMoneyButton");

		// the panels are made first and then put under their manager, so their scripts start before the
		// manager puts away all but the main panel (as their inspector-set objects would be ready in Unity)
		UIPanel main = MainPanel(menu);
		LevelSelect select = LevelSelectPanel();
		UIPanel store = StorePanel(menu, credits.GetComponent<SpriteText>());
		UIPanel packs = CreditsPanel();
		UIPanelManager panels = Add<UIPanelManager>("Panels");
		// These lines only reparent the panels. Their local positions of 0,0,0 now count from the
		// manager.
		foreach (Component p in new Component[] { main, select, store, packs })
			p.transform.parent = panels.transform;
		// Passing true includes inactive children, so back buttons on hidden panels are found too.
		// Each one was made with a null target and the method MoveBack, and here it is given the
		// manager as its target.
		foreach (UIButton back in panels.GetComponentsInChildren<UIButton>(true))
			if (back.name == "BackButton") back.scriptWithMethodToInvoke = panels;
		((MenuFader)Object.FindObjectOfType(typeof(MenuFader))).panelManager = panels;
		panels.initialPanel = main;
		menu.panelManager = panels;
		menu.LevelSelectPanel = select;
		menu.Store = store.GetComponent<Store>();
		// AudioButton looks up LevelMusic objects, so this music source follows the saved audio
		// setting.
		Add<AudioSource>("Music").gameObject.AddComponent<LevelMusic>();

		Background();
	}

	static UIPanel MainPanel(Menu menu)
	{
		UIPanel panel = Add<UIPanel>("MainPanel");
		MainPanel mp = panel.gameObject.AddComponent<MainPanel>();
		Transform t = panel.transform;
		// Only the bring-in start hook is wired. The other three transitions do nothing.
		PanelHooks(panel, mp.PanelBegin, null, null, null);
		mp.Logo = Sprite("Logo", t);
		mp.Logo.transform.localPosition = new Vector3(0, 100, 0);

		// The PlayButton script, not the Menu, receives the button's "Clicked" call.
		PlayButton pb = Scripted<UIButton, PlayButton>("PlayButton", t, "Clicked", 0, -20);
		pb.Background = Sprite("PlayBackground", pb.transform);
		Text("PlayText", pb.transform, "PLAY");
		mp.PlayButton = pb.gameObject;

		// mode: the selected radio button of group 0 picks missions or the duel
		Button<UIRadioBtn>("MissionsButton", t, null, null, -50, -70).Value = true;
		Button<UIRadioBtn>("DuelButton", t, menu, "Duel", 50, -70);

		// the options, faded in and out together over whichever panel is in
		MenuFader fader = Add<MenuFader>("Options", null, 0, -150);
		Button("OptionsButton", fader.transform, fader, "TryFade", -90, 0);
		UIStateToggleBtn audio = Scripted<UIStateToggleBtn, AudioButton>("AudioButton", fader.transform, "Clicked", -40, 0).GetComponent<UIStateToggleBtn>();
		UIStateToggleBtn tutorial = Scripted<UIStateToggleBtn, TutorialButton>("TutorialButton", fader.transform, "Clicked", 0, 0).GetComponent<UIStateToggleBtn>();
		UIStateToggleBtn zoom = Scripted<UIStateToggleBtn, ZoomButton>("ZoomButton", fader.transform, "Clicked", 40, 0).GetComponent<UIStateToggleBtn>();
		UIButton facebook = Button("FacebookButton", fader.transform, menu, "FacebookButton", -20, -30);
		UIButton twitter = Button("TwitterButton", fader.transform, menu, "TwitterButton", 20, -30);
		// The Options button is left out of Faders, so it stays visible and can fade the other
		// five back in.
		fader.Faders = new List<SpriteRoot> { audio, tutorial, zoom, facebook, twitter };
		// The panel has no parent yet at this point, so the fader lands at the scene root. It
		// stays there when the panels move under the manager.
		fader.transform.parent = panel.transform.parent;
		return panel;
	}

	static LevelSelect LevelSelectPanel()
	{
		LevelSelect select = Add<LevelSelect>("LevelSelectPanel");
		UIPanel panel = select.GetComponent<UIPanel>();
		// The begin-in, begin-out and end-out hooks are wired. End-in is not.
		PanelHooks(panel, select.PanelBegin, null, select.BeginOut, select.PanelEnd);
		select.StartFinishPos = new Vector2(-400, 0);
		select.UnlockButton = Button("UnlockAllButton", select.transform, select, "UnlockAllRegions", 0, -170);
		Text("UnlockText", select.UnlockButton.transform, "UNLOCK ALL REGIONS");
		// Menu() fills in the null target with the panel manager.
		Button("BackButton", select.transform, null, "MoveBack", -90, 170);

		UIScrollList list = Add<UIScrollList>("LevelList", select.transform);
		list.itemSpacing = 60;
		select.ScrollList = list;
		LevelList levels = list.gameObject.AddComponent<LevelList>();
		// The method group becomes the Func that builds the template once. Every list entry is
		// made from that cached template.
		levels.LevelItem = Asset("LevelItem", LevelItem);
		return select;
	}

	// One region of the list: its texts, progress and the launch, unlock and mission arrows.
	static GameObject LevelItem()
	{
		GameObject item = Prefab("LevelItem");
		item.AddComponent<UIListItem>();
		LevelButton lb = item.AddComponent<LevelButton>();
		Transform t = item.transform;
		lb.RegionText = Text("RegionText", t, "", 0, 20);
		lb.MissionText = Text("MissionText", t, "", 0, 5);
		lb.MissionDetailText = Text("MissionDetailText", t, "", 0, -10);
		lb.LaunchButton = Button<UIListButton>("LaunchButton", t, lb, "Clicked", 80, 0);
		lb.PrevMissionButton = Button<UIListButton>("PrevMissionButton", t, lb, "PrevMission", -90, 0);
		lb.NextMissionButton = Button<UIListButton>("NextMissionButton", t, lb, "NextMission", 90, 0);
		lb.ProgressBar = Add<UIProgressBar>("ProgressBar", t, 0, -20);
		lb.ProgressBarText = Text("ProgressBarText", lb.ProgressBar.transform);
		// The unlock button sits at (80,-20), just below the launch button at (80,0). This call
		// compiles only if LevelButton is a StoreListItem.
		UnlockParts(lb, t);
		return item;
	}

	// The unlock button, its label and its cost text of a store list entry.
	static void UnlockParts(StoreListItem item, Transform t)
	{
		item.UnlockButton = Button<UIListButton>("UnlockButton", t, item, "UnlockClicked", 80, -20);
		item.UnlockLabel = Text("UnlockLabel", item.UnlockButton.transform, "UNLOCK");
		item.UnlockCostText = Text("UnlockCostText", item.UnlockButton.transform, "", 0, -10);
	}

	static UIPanel StorePanel(Menu menu, SpriteText creditsText)
	{
		UIPanel panel = Add<UIPanel>("StorePanel");
		Store store = panel.gameObject.AddComponent<Store>();
		// The store receives the same SpriteText that floats above all panels, not a copy of its
		// own.
		store.CreditsText = creditsText;
		Button("BackButton", panel.transform, null, "MoveBack", -90, 170);
		Button("BuyCreditsButton", panel.transform, menu, "ShowCreditStore", 90, 170);

		UIScrollList list = Add<UIScrollList>("StoreList", panel.transform);
		list.itemSpacing = 50;
		StoreList storeList = list.gameObject.AddComponent<StoreList>();
		// The hooks are wired only after the StoreList component exists, since they point at its
		// methods.
		PanelHooks(panel, storeList.PanelBegin, storeList.FinishedIn, null, storeList.PanelEnd);
		// Each entry passes a cost and a single flag. For example, Splitter costs 750 and is
		// single, while Nuke costs 500 and is not.
		StoreItem(list.transform, "Splitter", EPurchaseID.MISSILE_2, 750, true, "Splitter Missile: tap it to split it in flight.");
		StoreItem(list.transform, "Teleporter", EPurchaseID.MISSILE_3, 1500, true, "Teleporter Missile: hold it to jump ahead.");
		StoreItem(list.transform, "BigBoy", EPurchaseID.MISSILE_5, 2500, true, "BigBoy Missile: a blast that takes out all around it.");
		StoreItem(list.transform, "Remover", EPurchaseID.MISSILE_10, 500, true, "Remover: tap a built silo to take it down for half its cost back.");
		StoreItem(list.transform, "Nuke", EPurchaseID.SPECIAL_NUKE, 500, false, "Nuke: destroys every missile in the sky, once.");
		StoreItem(list.transform, "Repair", EPurchaseID.SPECIAL_REPAIR, 300, false, "Repair: mends every base at once.");
		StoreItem(list.transform, "Reset", EPurchaseID.SPECIAL_RESET, 300, false, "Reset: every base ready to fire again.");
		return panel;
	}

	static void StoreItem(Transform list, string name, EPurchaseID id, int cost, bool single, string detail)
	{
		GameObject go = Go(name, list);
		go.AddComponent<UIListItem>();
		StoreItem item = go.AddComponent<StoreItem>();
		item.PurchaseID = id;
		item.Cost = cost;
		item.SingleItem = single;
		item.DetailText = Text("DetailText", go.transform, detail);
		// The buy button and the unlock button both call UnlockClicked on the same item. The buy
		// button sits at (80,0) and the unlock button below it at (80,-20).
		item.BuyButton = Button("BuyButton", go.transform, item, "UnlockClicked", 80, 0);
		item.BuySprite = Sprite("PurchasedTick", go.transform);
		UnlockParts(item, go.transform);
	}

	static UIPanel CreditsPanel()
	{
		UIPanel panel = Add<UIPanel>("CreditsPanel");
		Button("BackButton", panel.transform, null, "MoveBack", -90, 170);
		int y = 60;
		foreach (ECreditsPack pack in new[] { ECreditsPack.SMALL_PACK, ECreditsPack.LARGE_PACK, ECreditsPack.MEGA_PACK, ECreditsPack.FREE_PACK })
		{
			// y is lowered before each use, so the four buttons sit at y 10, -40, -90 and -140.
			// Each button is named after its pack.
			Scripted<UIButton, BuyCreditsButton>(pack.ToString(), panel.transform, "AddCash", 0, y -= 50).PackType = pack;
		}
		return panel;
	}

	// The art behind the panels: the logo, two clickable rockets on clouds, the map rising in.
	static void Background()
	{
		// At z 50 the background is farther from the camera at -100 than the UI at z 0. The map at
		// z 60 is farther still.
		MenuBackground bg = Add<MenuBackground>("MenuBackground", null, 0, 0, 50);
		bg.Logo = Sprite("BackgroundLogo", bg.transform).transform;
		Transform explosion = Asset("MenuExplosion", () => {
			PackedSprite s = PSprite("MenuExplosion", "explode");
			// Each explosion lasts 1 second. Its "explode" animation of 8 frames at 16 a second
			// takes 0.5 seconds of that.
			s.gameObject.AddComponent<Lifetime>().Time = 1;
			return s.transform; });
		// The rockets rest at (60,60) and (-60,-60). Their start points keep the same y but sit at
		// x -200 and 200, so each crosses toward the opposite side.
		bg.Rocket1 = MenuRocket("MenuRocket1", bg.transform, explosion, 60, 60);
		bg.Rocket2 = MenuRocket("MenuRocket2", bg.transform, explosion, -60, -60);
		bg.rocket1Start = new Vector2(-200, 60);
		bg.rocket2Start = new Vector2(200, -60);
		Add<MenuRocketSpawn>("MenuRocketSpawn", bg.transform);

		MapScreen map = Add<MapScreen>("MapScreen", null, 0, 0, 60);
		map.StartHeight = 100;
		map.EndHeight = 60;
		// With i running from 0 to 2, each row's x values are -40, 0 and 40. The blue parts sit at
		// y 20 and the red parts at y -20.
		for (int i = 0; i < 3; i++)
		{
			map.parts1.Add(Quad("MapPartBlue" + i, map.transform, -40 + 40 * i, 20).transform);
			map.parts2.Add(Quad("MapPartRed" + i, map.transform, -40 + 40 * i, -20).transform);
		}
	}

	static Transform MenuRocket(string name, Transform parent, Transform explosion, float x, float y)
	{
		// The MenuRocket script hears the button's "Clicked" call. It then gets the shared
		// explosion prefab and a Cloud component beside it.
		MenuRocket r = Scripted<UIButton, MenuRocket>(name, parent, "Clicked", x, y);
		r.Explosion = explosion;
		r.gameObject.AddComponent<Cloud>();
		return r.transform;
	}
}
