// The level scenes (a region's battlefield: teams, bases, waves, supply run, the in-level GUI) and the mission scenes.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	// The assets a level uses: unit prefabs, effect sprites, the GUI prefab.
	class Kit
	{
		public Rocket Missile, Splitter, Teleporter, BigBoy, Remover, Enemy, EnemyFast, EnemySplitter;
		public Warp Warp;
		public Barrier Barrier;
		public PackedSprite Fx, Icon, Highlight, Cooldown;
		public Transform Arrow;
		public SupplyPlane Plane, EnemyPlane;
		public GameObject Gui;
		public Dictionary<string, PackedSprite> MissileSprites = new Dictionary<string, PackedSprite>();
		public Dictionary<string, TutorialScreen> Slides = new Dictionary<string, TutorialScreen>();
	}

	static Kit kit;
	static Kit TheKit()
	{
		if (kit == null || kit.Gui == null) kit = NewKit();
		return kit;
	}

	// Region layout: the battlefield is 330 x 220 world units, the player's silos on the left (x < 0),
	// enemy fire from the right; in portrait the camera rig turns so the player's side is at the bottom.
	static void Level(string scene)
	{
		bool region1 = scene == "level_1", region3 = scene == "level_3";
		Kit kit = TheKit();
		GameManager gm = Battlefield(kit, EGameMode.DEFENSE);

		Team player = NewTeam("PlayerTeam", 0, Color.blue, -130, kit, new[] { -80f, -40f, 0f, 40f, 80f }, new[] { true, false, true, false, true });
		// one silo of the home region lies in ruins, waiting for a repair,
		// and its middle silo is the one base that must not fall
		if (region1)
		{
			player.transform.Find("Tile4").GetComponent<HexTile>().StartDestroyed = true;
			player.transform.Find("Tile3").GetComponent<HexTile>().SpecialBase = true;
		}
		Team enemy = null;
		if (!region1)
		{
			enemy = NewTeam("EnemyTeam", 1, Color.red, 140, kit, new[] { -60f, 0f, 60f }, new[] { true, true, true });
			foreach (HexTile t in enemy.GetComponentsInChildren<HexTile>()) t.UnitToDeploy = kit.Enemy;
			player.LaunchPoint = enemy.transform;
			foreach (float y in new[] { -90f, 90f }) NewBarrier(kit, 1, 90, y);
			NewPassingZone(-160);
			// the frontier's middle enemy silo sends warp orbs that swallow the player's missiles
			if (region3)
			{
				WarpGenerator warps = enemy.transform.Find("Tile2").gameObject.AddComponent<WarpGenerator>();
				warps.WarpPrefab = kit.Warp;
				warps.PowerFX = kit.Fx;
			}
			// the enemy's own supply run, behind its barriers, for the player to shoot down
			NewSupplyPath("EnemySupplyPath", 1, 105, 130, -130);
			EnemySupplyManager enemySupply = Add<EnemySupplyManager>("EnemySupplyManager");
			enemySupply.EnemyPlanePrefab = kit.EnemyPlane;
			enemySupply.FirstSpawnTime = 15;
			enemySupply.SupplySpawnInterval = new Vector2(20, 40);
		}
		else player.LaunchPoint = Go("LaunchPoint", player.transform, 300, 0).transform;
		gm.teams = enemy == null ? new[] { player } : new[] { player, enemy };

		// waves: a phase fires its units from its line (x = 175) at the player's silos
		PhaseManager phases = Add<PhaseManager>("PhaseManager");
		phases.StartTime = 5;
		int waves = region1 ? 4 : region3 ? 6 : 5;
		List<PhaseDurationPair> pairs = new List<PhaseDurationPair>();
		for (int i = 0; i < waves; i++)
		{
			Phase p = Add<Phase>("Phase" + (i + 1), phases.transform, 175, 0);
			p.spread = 90;
			p.delay = 1.5f;
			p.target = player.transform;
			p.targetSpread = 80;
			p.UnitsToLaunch.Add(new Phase.LaunchCount { Count = 2 + i, Unit = kit.Enemy.transform });
			if (i > 1) p.UnitsToLaunch.Add(new Phase.LaunchCount { Count = i - 1, Unit = kit.EnemyFast.transform });
			if (region3 && i > 2) p.UnitsToLaunch.Add(new Phase.LaunchCount { Count = 1, Unit = kit.EnemySplitter.transform });
			pairs.Add(new PhaseDurationPair { Wave = p, Duration = 12, Notify = true });
		}
		phases.Waves = pairs.ToArray();
		// a challenge mission's waves never end: they grow each round until the bases fall
		LevelMission launched = Launched();
		phases.SurvivalMode = launched != null && launched.ChallengeMode;
		if (!region1)
		{
			// an energy orb over the field: tapped, it holds back the waves' growth until it recharges
			EnergyOrb orb = Sprite("EnergyOrb", null).gameObject.AddComponent<EnergyOrb>();
			orb.transform.localPosition = new Vector3(0, 60, 0);
			orb.Phaser = phases;
			orb.gameObject.AddComponent<SphereCollider>().radius = 10;
			UIButton tap = orb.gameObject.AddComponent<UIButton>();
			tap.scriptWithMethodToInvoke = orb;
			tap.methodToInvoke = "Deactivate";
		}

		Add<SupplyPlaneDetails>("SupplyPlaneDetails").SupplyIntervalOverride = new Vector2(20, 40);
		NewSupplyPath("SupplyPath", 0, -60, -130, 130);
		if (region1)
		{
			TutorialSlides slides = Add<TutorialSlides>("TutorialSlides");
			slides.TutorialIndex = SaveGameData.ETutorial.LEVEL_1;
			slides.TutorialSlidePrefabs = new[] { kit.Slides["Build"], kit.Slides["Launch"] };
			// an enemy missile crossing mid-field before the player has fired brings the launch hint
			GameObject band = Go("TutorialTrigger");
			band.layer = 2;
			band.AddComponent<TutorialTrigger>();
			BoxCollider box = band.AddComponent<BoxCollider>();
			box.isTrigger = true;
			box.size = new Vector3(10, 240, 20);
		}
		else
		{
			// winning here brings the next missile type
			CompletionRewards rewards = Add<CompletionRewards>("CompletionRewards");
			rewards.CreditsReward = 250;
			rewards.Rewards = new List<EPurchaseID> { region3 ? EPurchaseID.MISSILE_3 : EPurchaseID.MISSILE_2 };
		}
	}

	// What every battlefield holds: cameras, EZ GUI root, touch and layout managers, the game manager with
	// its line, message, combo, unit and build managers, the GUI, the supply manager and the tutorial.
	static GameManager Battlefield(Kit kit, EGameMode mode)
	{
		GameObject rig = Go("Cameras");
		Camera main = Cam("Main Camera", rig.transform, "MainCamera", -100);
		Camera back = Cam("BackgroundCamera", rig.transform, "Untagged", -100, -1);
		CameraController cams = rig.AddComponent<CameraController>();
		cams.CameraRoot = rig.transform;
		cams.ControlledCameras = new[] { main, back };
		Camera ui = UiRoot();
		ui.gameObject.AddComponent<FadeInOut>();
		Add<TouchManager>("TouchManager");
		// the layout manager and its two layouts, found by their names (a layout's id is its LayoutNames value)
		Add<LayoutManager>("LayoutManager");
		foreach (LayoutNames n in new[] { LayoutNames.PORTRAIT, LayoutNames.LANDSCAPE_RIGHT }) Add<Layout>(n.ToString()).LayoutID = (int)n;
		Text("OrientationText", null).gameObject.AddComponent<UpdateOrientation>();

		GameObject go = Go("GameManager");
		GameManager gm = go.AddComponent<GameManager>();
		gm.GameMode = mode;
		gm.cameraControl = cams;
		MyLineManager line = go.GetComponent<MyLineManager>();
		line.dottedLineMaterial = new Material();
		line.Arrow = kit.Arrow;
		gm.messageManager = go.AddComponent<MessageManager>();
		gm.ComboManager = go.AddComponent<ComboManager>();
		// on an object of its own: StartGame reaches every object but the game manager's
		gm.unitManager = Add<UnitManager>("UnitManager");
		gm.buildManager = go.AddComponent<BuildManager>();
		gm.buildManager.unitManager = gm.unitManager;
		Units(gm.unitManager, kit);

		// the GUI prefab, placed in the scene with its end-of-game button wired to this game manager
		gm.guiPrefab = kit.Gui.transform;
		gm.gui = ((Transform)Object.Instantiate(gm.guiPrefab)).GetComponent<GUIManager>();
		UIButton next = gm.gui.GameOverObject.transform.Find("ContinueButton").GetComponent<UIButton>();
		next.scriptWithMethodToInvoke = gm;
		next.methodToInvoke = "ExitLevel";

		// the field's edges: a missile that flies off it is gone (its border has no Barrier)
		foreach (float[] wall in new[] { new float[] { 200, 0, 10, 300 }, new float[] { -185, 0, 10, 300 }, new float[] { 0, 125, 400, 10 }, new float[] { 0, -125, 400, 10 } })
		{
			GameObject edge = Go("Border", null, wall[0], wall[1]);
			edge.tag = "Border";
			edge.layer = 2;
			BoxCollider box = edge.AddComponent<BoxCollider>();
			box.isTrigger = true;
			box.size = new Vector3(wall[2], wall[3], 20);
			Body(edge);
		}

		SupplyManager supply = Add<SupplyManager>("SupplyManager");
		supply.SupplySpawnInterval = new Vector2(20, 40);
		supply.SupplyPlanePrefab = kit.Plane;
		NewTutorial(kit);
		return gm;
	}

	// ---- units

	static Kit NewKit()
	{
		Kit k = new Kit();
		k.Fx = PSprite("Fx", "play", "end");
		k.Icon = PSprite("BaseIcon");
		k.Highlight = PSprite("Highlight");
		k.Cooldown = PSprite("CooldownCount", "count");
		k.Missile = RocketPrefab("Missile", EPurchaseID.NONE, 70, 3, Missile.ETapEffect.BOOST, 100, 2, 2, k);
		// its launcher upgrades once, to reload faster
		k.Missile.LevelDataList.Add(new UpgradeLevelData { UpgradeCost = 150, BuildTime = 2, CoolDownTime = 1 });
		k.Splitter = RocketPrefab("Splitter", EPurchaseID.MISSILE_2, 60, 3, Missile.ETapEffect.SPLIT, 150, 3, 3, k);
		Rocket part = RocketPrefab("SplitPart", EPurchaseID.MISSILE_2, 70, 3, Missile.ETapEffect.NONE, 0, 0, 0, k);
		k.Splitter.SplitPrefab = part;
		k.Splitter.SplitCount = 3;
		SplitEffect split = k.Splitter.gameObject.AddComponent<SplitEffect>();
		split.SplitCircles = PSprite("SplitCircles").transform;
		split.SplitLine = PSprite("SplitLine").transform;
		k.Teleporter = RocketPrefab("Teleporter", EPurchaseID.MISSILE_3, 60, 3, Missile.ETapEffect.TELEPORT, 200, 3, 4, k);
		k.Teleporter.TeleportFX = Effect("TeleportFX");
		// a tap blows it up where it is, taking out all around it
		k.BigBoy = RocketPrefab("BigBoy", EPurchaseID.MISSILE_5, 50, 3, Missile.ETapEffect.EXPLODE, 250, 4, 5, k);
		k.BigBoy.ExplosionRadius = 40;
		k.BigBoy.ShowExplosionRadius = true;
		// selected, a tap on a built silo takes it down for half its cost back
		k.Remover = RocketPrefab("Remover", EPurchaseID.MISSILE_10, 0, 0, Missile.ETapEffect.NONE, 0, 0, 0, k);
		k.Enemy = RocketPrefab("EnemyMissile", EPurchaseID.NONE, 22, 1, Missile.ETapEffect.NONE, 0, 4, 6, k);
		k.EnemyFast = RocketPrefab("EnemyBooster", EPurchaseID.NONE, 22, 1, Missile.ETapEffect.NONE, 0, 4, 6, k);
		k.EnemyFast.gameObject.AddComponent<EnemyBoostTrigger>();
		k.EnemyFast.RewardForKill = 20;
		// splits in two on its own after a while
		k.EnemySplitter = RocketPrefab("EnemySplitter", EPurchaseID.NONE, 22, 1, Missile.ETapEffect.SPLIT, 0, 4, 6, k);
		k.EnemySplitter.SplitPrefab = k.Enemy;
		k.EnemySplitter.SplitCount = 2;
		SplitEffect enemySplit = k.EnemySplitter.gameObject.AddComponent<SplitEffect>();
		enemySplit.SplitCircles = split.SplitCircles;
		enemySplit.SplitLine = split.SplitLine;
		k.EnemySplitter.gameObject.AddComponent<EnemySplitTrigger>();
		// a silo built with the basic missile fires by itself at an enemy missile that comes near
		k.Missile.UseAutoLauncher = true;
		k.Missile.AutoLaunchRadius = 30;
		k.Warp = WarpPrefab();
		k.Barrier = BarrierPrefab(k);
		k.Arrow = PSprite("PathArrow").transform;
		k.Plane = Plane("SupplyPlane", "Supply", Color.white);
		k.EnemyPlane = Plane("EnemySupplyPlane", "EnemySupply", Color.red);
		foreach (EPurchaseID id in new[] { EPurchaseID.NONE, EPurchaseID.MISSILE_2, EPurchaseID.MISSILE_3, EPurchaseID.MISSILE_5 })
			foreach (string team in new[] { "Blue", "Red" })
				k.MissileSprites[id + team] = MissileSprite(id + team);
		k.Gui = GuiPrefab(k);
		Slides(k);
		return k;
	}

	// A missile: the Rocket, its body collider and rigidbody on the root (it meets the trigger colliders of silos,
	// borders, barriers); a child "Touch" collider tagged RocketTouch (a finger's ray reaches the root through its
	// rigidbody); a child "Hit" trigger tagged Rocket with its own rigidbody (so a hit tells the other missile's
	// root, whose parent finds the Missile); the exhaust trail.
	static Rocket RocketPrefab(string name, EPurchaseID id, float speed, float turn, Missile.ETapEffect tap, int cost, float build, float cooldown, Kit k)
	{
		GameObject go = Prefab(name);
		go.tag = "Rocket";
		go.layer = 2;
		Rocket r = go.AddComponent<Rocket>();
		go.AddComponent<NetworkView>();
		r.LevelDataList.Add(new UpgradeLevelData { PuchaseID = id, UpgradeCost = cost, BuildTime = build, CoolDownTime = cooldown });
		r.UnitName = name;
		r.rocketSpeed = speed;
		r.TurnRate = turn;
		r.TapEffect = tap;
		r.CanRepath = tap != Missile.ETapEffect.NONE;
		r.LifeTime = 8;
		r.WaitToExplode = 1;
		r.IconPrefab = PSprite(name + "Icon");
		go.AddComponent<SphereCollider>().radius = 4;
		Body(go);
		Add<SphereCollider>("Touch", go.transform).radius = 6;
		go.transform.Find("Touch").tag = "RocketTouch";
		GameObject hit = Go("Hit", go.transform);
		hit.tag = "Rocket";
		hit.layer = 2;
		SphereCollider c = hit.AddComponent<SphereCollider>();
		c.isTrigger = true;
		c.radius = 4;
		Body(hit);
		SmokeTrail trail = Add<SmokeTrail>("Exhaust", go.transform, -4, 0);
		trail.PuffPrefab = PSprite("Puff");
		r.Exhaust = trail.transform;
		return r;
	}

	static void Body(GameObject go)
	{
		Rigidbody b = go.AddComponent<Rigidbody>();
		b.isKinematic = true;
		b.useGravity = false;
	}

	// A short-lived effect (instantiated and left to remove itself).
	static Transform Effect(string name)
	{
		GameObject go = Prefab(name);
		go.AddComponent<PackedSprite>();
		go.AddComponent<Lifetime>().Time = 1;
		return go.transform;
	}

	static Barrier BarrierPrefab(Kit k)
	{
		GameObject go = Prefab("Barrier");
		go.tag = "Border";
		go.AddComponent<PackedSprite>();
		Barrier b = go.AddComponent<Barrier>();
		b.HitCount = 3;
		b.LevelDataList.Add(new UpgradeLevelData { UpgradeCost = 0, BuildTime = 3 });
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = new Vector3(6, 40, 10);
		box.isTrigger = true;
		Body(go);
		return b;
	}

	// A warp orb: drifts about, and a player's missile that meets it is swallowed.
	static Warp WarpPrefab()
	{
		GameObject go = Prefab("Warp");
		go.tag = "Warp";
		go.AddComponent<PackedSprite>();
		Warp w = go.AddComponent<Warp>();
		w.WarpTrail = PSprite("WarpTrail").transform;
		SphereCollider c = go.AddComponent<SphereCollider>();
		c.radius = 8;
		c.isTrigger = true;
		Body(go);
		return w;
	}

	static void NewBarrier(Kit k, int team, float x, float y)
	{
		Barrier b = (Barrier)Object.Instantiate(k.Barrier, new Vector3(x, y, 0), Quaternion.identity);
		b.name = "Barrier";
		b.TeamId = team;
	}

	// The unit manager's catalogue: the units offered, a sprite set per purchase id and team, rocket pools.
	static void Units(UnitManager units, Kit k)
	{
		units.AvailableUnits = new ObjectDictionary();
		foreach (Rocket r in new[] { k.Missile, k.Splitter, k.Teleporter, k.BigBoy, k.Remover })
			units.AvailableUnits.ObjectList.Add(new ObjectDictionaryValue { key = r.UnitName, value = r.transform });
		units.RocketSprites = new List<UnitManager.RocketSprite>();
		foreach (EPurchaseID id in new[] { EPurchaseID.NONE, EPurchaseID.MISSILE_2, EPurchaseID.MISSILE_3, EPurchaseID.MISSILE_5 })
		{
			UnitManager.RocketSprite rs = new UnitManager.RocketSprite { Id = id, PoolSize = 6 };
			foreach (string team in new[] { "Blue", "Red" })
				rs.TeamSpriteArray.Add(new UnitManager.SpriteArray { Sprites = new[] { k.MissileSprites[id + team] } });
			units.RocketSprites.Add(rs);
		}
		units.SpritePrefabs = new UnitManager.SpritePoolPair[0];
		units.RocketPrefabs = new[] {
			new UnitManager.RocketPoolPair { RocketPrefab = k.Missile, PoolSize = 6 },
			new UnitManager.RocketPoolPair { RocketPrefab = k.Enemy, PoolSize = 12 },
			new UnitManager.RocketPoolPair { RocketPrefab = k.EnemyFast, PoolSize = 6 } };
	}

	static PackedSprite MissileSprite(string name)
	{
		PackedSprite s = PSprite(name, "fly", "explode");
		s.gameObject.AddComponent<Animation>();
		s.gameObject.AddComponent<RocketShadow>().ShadowPrefab = PSprite(name + "Shadow");
		return s;
	}

	// ---- teams, tiles, bases

	// A team: its funds, and one hex tile per y with its silo (RocketBase) on it.
	static Team NewTeam(string name, int id, Color colour, float x, Kit k, float[] ys, bool[] essential)
	{
		Team t = Add<Team>(name, null, x, 0);
		t.TeamId = id;
		t.TeamColor = colour;
		t.fundsManager = t.gameObject.AddComponent<FundsManager>();
		t.gameObject.AddComponent<NetworkView>();
		for (int i = 0; i < ys.Length; i++)
		{
			HexTile tile = Add<HexTile>("Tile" + (i + 1), t.transform, 0, ys[i]);
			tile.EssentialBase = essential[i];
			tile.gameObject.AddComponent<Animation>().AddClip(new AnimationClip { name = "TestJuice", length = 0.5f }, "TestJuice");
			Body(tile.gameObject);
			NewBase(tile.transform, id, k);
		}
		return t;
	}

	static void NewBase(Transform tile, int team, Kit k)
	{
		GameObject go = Go("Silo", tile);
		go.tag = "Base";
		go.AddComponent<PackedSprite>();
		RocketBase b = go.AddComponent<RocketBase>();
		b.TeamID = team;
		b.NukedFX = b.LaunchFX = b.ChargingFX = b.BuildingFX = b.ExplodeFX = k.Fx;
		b.HexTileHighlight = b.BaseHighlight = k.Highlight;
		b.BaseIcon = new[] { k.Icon, k.Icon };
		b.CooldownCount = k.Cooldown;
		b.RepairText = Text("RepairText", go.transform, "TAP TO REPAIR", 0, -12);
		b.RepairText.Hide(true);
		b.DeployCountText = Text("DeployCountText", go.transform, "", 0, 12);
		b.DeployCountText.Hide(true);
		b.RepairTime = 5;
		b.RepairCost = 100;
		SphereCollider hitZone = go.AddComponent<SphereCollider>();
		hitZone.radius = 10;
		hitZone.isTrigger = true;
		Body(go);
		go.AddComponent<AudioSource>();
		go.AddComponent<NetworkView>();
	}

	// A stretch behind the player's silos that counts the enemy missiles getting through.
	static void NewPassingZone(float x)
	{
		GameObject zone = Go("PassingZone", null, x, 0);
		GameObject trigger = Go("PassingTrigger", zone.transform);
		trigger.AddComponent<PassingTigger>();
		BoxCollider box = trigger.AddComponent<BoxCollider>();
		box.isTrigger = true;
		box.size = new Vector3(10, 240, 20);
		Body(trigger);
	}

	// ---- supply run

	// A route across the field at about x, from y0 to y1, weaving; the goodies drop at its middle node.
	static void NewSupplyPath(string name, int team, float x, float y0, float y1)
	{
		SupplyPath path = Add<SupplyPath>(name, null);
		path.TeamID = team;
		path.NodeToDropGoodiesAt = 2;
		iTweenPath nodes = path.GetComponent<iTweenPath>();
		nodes.pathName = name;
		for (int i = 0; i <= 4; i++) nodes.nodes.Add(new Vector3(x + 20 * (i % 2), y0 + (y1 - y0) * i / 4, 0));
	}

	static SupplyPlane Plane(string name, string tag, Color colour)
	{
		GameObject go = Prefab(name);
		go.tag = tag;
		SupplyPlane p = go.AddComponent<SupplyPlane>();
		p.rocketSpeed = 30;
		p.TurnRate = 2;
		p.SpriteColour = colour;
		p.PlaneSpritePrefab = PSprite(name + "Sprite");
		p.PlaneSpritePrefab.gameObject.AddComponent<RocketShadow>().ShadowPrefab = PSprite(name + "Shadow");
		p.GoodiesPrefab = Goodies();
		go.AddComponent<SphereCollider>().isTrigger = true;
		go.GetComponent<SphereCollider>().radius = 8;
		Body(go);
		return p;
	}

	// A crate dropped by the supply plane: touched, it gives a random pickup.
	static Transform Goodies()
	{
		GameObject go = Prefab("Goodies");
		go.tag = "Pickup";
		Goodies g = go.AddComponent<Goodies>();
		g.CrateSprite = go.AddComponent<PackedSprite>();
		go.AddComponent<SphereCollider>().radius = 10;
		return go.transform;
	}

	// ---- tutorial

	static void NewTutorial(Kit k)
	{
		Tutorial t = Add<Tutorial>("Tutorial");
		t.Overlay = Quad("TutorialOverlay", t.transform).gameObject;
		t.Highlighter = Add<HighlightedPoint>("Highlighter", t.transform);
		t.TutorialText = Text("TutorialText", t.transform);
		t.HighlightTexture = new Texture2D(1, 1);
		t.HelpArrow = k.Gui.GetComponent<GUIManager>().HelpArrowPrefab.transform;
		t.TapPrefab = k.Slides["Tap"];
		t.LaunchPrefab = k.Slides["Launch"];
		t.TimePrefab = k.Slides["Time"];
		t.BuildPrefab = k.Slides["Build"];
		t.BarrierPrefab = k.Slides["Barrier"];
		t.RepairPrefab = k.Slides["Repair"];
		t.NukePrefab = k.Slides["Nuke"];
		t.SplitPrefab = k.Slides["Split"];
		t.TeleportPrefab = k.Slides["Teleport"];
		t.SupplyPrefab = k.Slides["Supply"];
		t.GoodiesPrefab = k.Slides["Goodies"];
		t.MissionFailedPrefab = k.Slides["Failed"];
	}

	// The tutorial's slides: each says its message on the ticker tape.
	static void Slides(Kit k)
	{
		k.Slides["Tap"] = Slide<TapTutorialScreen>("TapSlide", "Tap your missile to boost it");
		LaunchTutorialScreen launch = Slide<LaunchTutorialScreen>("LaunchSlide", "Drag from a launcher to fire along your path");
		launch.BaseTarget = Go("BaseTarget", launch.transform, -130, 0).transform;
		k.Slides["Launch"] = launch;
		TimeTutorialScreen time = Slide<TimeTutorialScreen>("TimeSlide", "Three fingers up speed the waves");
		time.BaseTarget = new[] { Go("FastButtonTarget", time.transform).transform };
		k.Slides["Time"] = time;
		PassingTutorialScreen passing = Slide<PassingTutorialScreen>("PassingSlide", "Stop them before they pass");
		passing.ArrowStartPoint = Go("PassingPoint", passing.transform, -160, -30).transform;
		passing.StopGame = passing.BlockGame = true;
		k.Slides["Passing"] = passing;
		k.Slides["Build"] = Slide<BuildTutorialScreen>("BuildSlide", "Tap a silo to build a launcher");
		k.Slides["Barrier"] = Slide<BarrierTutorialScreen>("BarrierSlide", "Break the enemy barriers");
		k.Slides["Repair"] = Slide<RepairTutorialScreen>("RepairSlide", "Tap a destroyed silo to repair it");
		k.Slides["Nuke"] = Slide<NukeTutorialScreen>("NukeSlide", "Tap the nuke to clear the sky");
		TapTutorialScreen split = Slide<TapTutorialScreen>("SplitSlide", "Tap the splitter to split it");
		split.MatchUnit = EPurchaseID.MISSILE_2;
		k.Slides["Split"] = split;
		TapTutorialScreen teleport = Slide<TapTutorialScreen>("TeleportSlide", "Hold the teleporter to jump");
		teleport.MatchUnit = EPurchaseID.MISSILE_3;
		k.Slides["Teleport"] = teleport;
		SupplyTutorialScreen supply = Slide<SupplyTutorialScreen>("SupplySlide", "Guard the supply plane");
		supply.Highlighter = Go("SupplyMark", supply.transform).transform;
		k.Slides["Supply"] = supply;
		k.Slides["Goodies"] = HighlightSlide("GoodiesSlide", "Tap the crate for a bonus");
		k.Slides["Failed"] = HighlightSlide("FailedSlide", "");
	}

	// A slide that rings a point of the battlefield with its message.
	static HighlightedTutorialScreen HighlightSlide(string name, string message)
	{
		HighlightedTutorialScreen s = Slide<HighlightedTutorialScreen>(name, message);
		s.Text = Text(name + "Text", s.transform, message);
		s.Highlighter = Add<HighlightedPoint>(name + "Highlight", s.transform);
		return s;
	}

	static T Slide<T>(string name, string message) where T : TutorialScreen
	{
		T s = Prefab(name).AddComponent<T>();
		s.Message = message;
		s.SlideTime = 5;
		s.MinSlideTime = 2;
		s.StopGame = s.BlockGame = s.BlockUI = false;
		return s;
	}

	// ---- mission scenes: one object with that mission's script, its fields set as the level data describes it

	// The mission the level manager launched; a mission loaded by name is its scene's first mission.
	static LevelMission Launched()
	{
		LevelManager manager = CoreGame.Instance.LevelManager;
		return manager.CurrentLevelMission ?? manager.FindCurrentMission();
	}

	static void MissionScene(string scene)
	{
		GameObject go = Go("Mission");
		Mission m;
		switch (scene)
		{
			case "mission_defend_base": m = go.AddComponent<DefendBaseMission>(); break;
			case "mission_survive_time": m = go.AddComponent<SurviveTimeMission>(); ((SurviveTimeMission)m).TargetTimeLength = 40; break;
			case "mission_survive_waves": m = go.AddComponent<SurviveWavesMission>(); ((SurviveWavesMission)m).TargetCount = 3;
				go.AddComponent<TutorialTimeTrigger>().TimeToWait = 10; break;
			case "mission_kill_units": m = go.AddComponent<KillUnitsMission>(); ((KillUnitsMission)m).TargetCount = 10; break;
			case "mission_repair_bases": m = go.AddComponent<RepairBasesMission>(); break;
			case "mission_destroy_defenses": m = go.AddComponent<DestroyDefensesMission>(); break;
			case "mission_destroy_enemy_bases": m = go.AddComponent<DestroyEnemyBasesMission>(); break;
			case "mission_prevent_passing": m = go.AddComponent<PreventPassingMission>();
				TriggerTutorial hint = go.AddComponent<TriggerTutorial>();
				hint.WaitTime = 5;
				hint.TutorialSlidePrefab = TheKit().Slides["Passing"];
				break;
			case "mission_build_all_bases": m = go.AddComponent<BuildAllBasesMission>(); break;
			case "mission_max_time": m = go.AddComponent<MaxTimeMission>(); ((MaxTimeMission)m).TimeLimit = 60; break;
			case "mission_survive_all": m = go.AddComponent<SurviveAllMission>(); break;
			default: m = go.AddComponent<DefendSupplyPlaneMission>(); break;
		}
		m.First = true;
		// the launched mission's details
		LevelMission lm = Launched();
		if (lm != null)
		{
			m.MainLevel = CoreGame.Instance.LevelManager.CurrentLevelName;
			m.MissionTitle = lm.MissionTitle;
			m.MissionBrief = lm.MissionBrief;
			// beyond the first region the unit buttons show, the basic missile selected
			m.ShowUnitHUD = m.MainLevel != "level_1";
			m.SelectedUnit = 0;
		}
	}

	// ---- duel_select: two teams facing each other on one device; the duel starts when a second player joins
	static void Duel()
	{
		Kit kit = TheKit();
		GameManager gm = Battlefield(kit, EGameMode.GRAVITY_TENNIS);
		Team left = NewTeam("LeftTeam", 0, Color.blue, -130, kit, new[] { -60f, 0f, 60f }, new[] { true, true, true });
		Team right = NewTeam("RightTeam", 1, Color.red, 130, kit, new[] { -60f, 0f, 60f }, new[] { true, true, true });
		left.LaunchPoint = right.transform;
		right.LaunchPoint = left.transform;
		gm.teams = new[] { left, right };
		PhaseManager phases = Add<PhaseManager>("PhaseManager");
		phases.Waves = new PhaseDurationPair[0];
		// offline both sides play on this device: the other side's silos build the basic missile
		foreach (HexTile tile in Object.FindObjectsOfType(typeof(HexTile))) tile.UnitToDeploy = kit.Missile;
		GameObject net = Go("Network");
		net.AddComponent<ConnectionGUI>();
		net.AddComponent<NetworkManager>();
		// once joined, the joining peer's presence is made over the network
		net.AddComponent<Instantiate>().Target = Asset("RemotePlayer", () => {
			GameObject p = Prefab("RemotePlayer");
			p.AddComponent<NetworkView>();
			return p.AddComponent<RigidAssign>().transform; });
	}
}
