// Level features (warp orbs, barriers, the explosion ring, enemy boost/split, passing zone, auto launcher), the
// splitter's and teleporter's taps, the camera (pinch zoom, fitting to the screen) and the orientation layouts,
// tried in the example's level scenes.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The tests drive the game only through EngineHost frames, scripted Play commands and direct calls
/// on game objects, then assert on the scene's state.
/// </summary>
public class FeatureTests : GameTest
{
	/// <summary>
	/// Any before action runs ahead of LoadLevel, so the purchases or settings it makes are in
	/// place when the level's scripts start. The loop then steps at most 400 frames of 0.1 s (40
	/// simulated seconds) until a GameManager has started its game and hidden the info panel, and
	/// otherwise throws, naming the loaded level.
	/// </summary>
	static GameManager Begin(string level, string mission, Action before = null)
	{
		Start();
		if (before != null) before();
		CoreGame.Instance.LevelManager.LoadLevel(level, mission);
		for (int i = 0; i < 400; i++)
		{
			EngineHost.Frame(0.1f);
			GameManager g = GameManager.instance;
			if (g != null && g.GameStarted && !g.gui.Info.gameObject.active) return g;
		}
		throw new Exception("level did not start: " + Application.loadedLevelName);
	}

	static T[] All<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }

	/// <summary>
	/// Steps frames of a fixed 0.1 s until the float sum reaches seconds, so Run(3) gives about 30
	/// frames. Rounding in the sum can add or drop one.
	/// </summary>
	static void Run(float seconds) { for (float t = 0; t < seconds; t += 0.1f) EngineHost.Frame(0.1f); }

	// An enemy unit of the level's waves, fired as a wave fires it.
	internal static Rocket Fire(string unit, Vector3 at, Vector3 to)
	{
		// Takes the unit of that name from the first Phase entry that lists it. First throws if no
		// wave of the loaded level has such a unit.
		Transform u = All<Phase>().SelectMany(p => p.UnitsToLaunch).First(c => c.Unit.name == unit).Unit;
		Rocket r = Rocket.ActivateRocket(u.GetComponent<Rocket>(), at, 1, -1, 1f);
		r.SetInitialDirection((to - at).normalized);
		r.MoveTo(to);
		return r;
	}

	// A missile of a bought type, built on the right-hand silo and launched along a drag from it.
	static Missile Launch(EPurchaseID id, string button, string drag)
	{
		// The purchase is added through Begin's before action, ahead of the level load. The tap on
		// the right-hand silo builds it, the wait lets it get ready, and the drag from the silo
		// launches. Single also asserts that exactly one team 0 missile exists.
		Begin("level_2", "mission_destroy_defenses", () => CoreGame.Instance.GameData.AddPurchase(id));
		Play("click " + button, "touch 415,116", "wait 4", "touch 415,116 " + drag);
		return All<Missile>().Single(m => m.TeamID == 0);
	}

	// The turn from angle a to angle b in degrees, from -180 to 180.
	static float Turn(float a, float b) { return ((b - a) % 360 + 540) % 360 - 180; }

	[Fact]
	public void WarpGeneratorSpawnsOrbsThatDriftPulseTrailAndExpireAndRegrowsAfterANuke()
	{
		Begin("level_3", "mission_survive_all");
		RocketBase silo = GameObject.Find("EnemyTeam").transform.Find("Tile2").GetComponentInChildren<RocketBase>();
		Run(3);
		Warp warp = All<Warp>().Single();
		Vector3 from = warp.transform.position;
		HashSet<float> scales = new HashSet<float>();
		bool trails = false;
		// Twenty frames of 0.1 s are sampled, two seconds in all. Scales rounded to two places
		// count the distinct pulse sizes, and a trail clone seen on any frame counts.
		for (int i = 0; i < 20; i++)
		{
			EngineHost.Frame(0.1f);
			scales.Add((float)Math.Round(warp.transform.localScale.x, 2));
			trails |= GameObject.Find("WarpTrail(Clone)") != null;
		}
		Assert.True(scales.Count > 3 && scales.Min() < 0.95f, "pulses");
		Assert.True(trails);
		Assert.NotEqual(from, warp.transform.position);
		Run(9);
		// warp == null holds once the orb is destroyed, through UnityEngine.Object's overloaded
		// equality, even though the reference itself is kept.
		Assert.True(warp == null, "gone after its lifetime");

		silo.TryNuke();
		Run(0.2f);
		Assert.True(silo.transform.parent.Find("Fx(Clone)").localScale.x < 0.1f, "power shrunk");
		// The warps alive at the nuke are kept so that the checks after it see only orbs spawned
		// later. Except compares them by reference.
		Warp[] before = All<Warp>();
		Run(12);
		Assert.Empty(All<Warp>().Except(before));
		Run(8);
		Assert.False(silo.Nuked);
		Assert.Equal(1f, silo.transform.parent.Find("Fx(Clone)").localScale.x, 2);
		Assert.NotEmpty(All<Warp>().Except(before));
	}

	// A new orb heads for a point on the centre line; an orb swallows a player's missile even with impacts left.
	[Fact]
	public void WarpOrbHeadsForTheCentreLineAndSwallowsAMissileWithImpactsLeft()
	{
		Begin("level_3", "mission_survive_all");
		// Waits up to 100 frames (10 s) for the generator's first orb. The orb is captured before
		// a second one is instantiated, after which Single would fail.
		for (int i = 0; i < 100 && All<Warp>().Length == 0; i++) EngineHost.Frame(0.1f);
		Warp warp = All<Warp>().Single();
		Vector3 from = warp.transform.position;
		UnityEngine.Object.Instantiate(All<WarpGenerator>()[0].WarpPrefab, new Vector3(0, -30, 0), Quaternion.identity);
		// A rocket of the first prefab starts 20 units left of the new orb. It is driven right
		// along y = -30 straight through the orb, with one impact left.
		Rocket m = Rocket.ActivateRocket(GameManager.instance.unitManager.RocketPrefabs[0].RocketPrefab, new Vector3(-20, -30, 0), 0, -1, 1f);
		m.ImpactCount = 1;
		m.SetInitialDirection(Vector3.right);
		m.MoveTo(new Vector3(100, -30, 0));
		Run(1.5f);
		// A unit direction with x below -0.5 means the first orb has moved with a strong leftward
		// part over the 1.5 s.
		Assert.True((warp.transform.position - from).normalized.x < -0.5f, from + " to " + warp.transform.position);
		Assert.False(m.gameObject.active, "swallowed");
	}

	[Fact]
	public void BarrierDarkensWithEachHitAndOnItsLastPaysRewardAndScore()
	{
		GameManager g = Begin("level_2", "mission_destroy_defenses");
		Barrier b = All<Barrier>()[0];
		float funds = g.PlayerTeam.fundsManager.Funds;
		// One frame after each batch of hits lets the barrier apply them. A red channel between
		// 0.6 and 0.7 after one hit is the darkening, and the third hit destroys the barrier.
		b.Impacted();
		EngineHost.Frame();
		Color c = b.GetComponent<PackedSprite>().color;
		Assert.True(c.r < 0.7f && c.r > 0.6f, c.ToString());
		b.Impacted();
		b.Impacted();
		EngineHost.Frame();
		Assert.True(b == null);
		// Funds are compared to zero decimal places, so the reward must be 50 within rounding.
		Assert.Equal(funds + 50, g.PlayerTeam.fundsManager.Funds, 0);
		Assert.NotEqual("0", g.gui.ScoreBoard.ScoreText.Text);
	}

	[Fact]
	public void ExplosionRadiusPulsesItsRingThenHidesIt()
	{
		GameManager g = Begin("level_2", "mission_destroy_defenses");
		ExplosionRadius ring = g.Effects.ExplosionRadius;
		Assert.False(ring.gameObject.active);
		g.Effects.ShowExplosionRadius(Vector3.zero, 60);
		// The ring's line is read from its private field named line by reflection, so renaming
		// that field breaks this test.
		VectorLine line = (VectorLine)typeof(ExplosionRadius).GetField("line", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(ring);
		List<float> alpha = new List<float>();
		// Nine 0.1 s frames sample the first colour's alpha. An alpha that is low at the first and
		// last frames, with a peak above 0.9 between them, is one pulse. Run(0.3f) then brings the
		// total to about 1.2 s, by which time the ring and its line must be hidden.
		for (int i = 0; i < 9; i++) { EngineHost.Frame(0.1f); alpha.Add(line.colors[0].a); }
		Assert.True(ring.gameObject.active && line.vectorObject.active);
		Assert.Equal(0.5f, line.vectorObject.transform.localScale.x);
		Assert.True(alpha.Max() > 0.9f && alpha.Last() < 0.5f && alpha.First() < 0.5f, string.Join(" ", alpha));
		Run(0.3f);
		Assert.False(ring.gameObject.active || line.vectorObject.active);
	}

	[Fact]
	public void EnemyTriggersBoostAndSplitTheirMissilesAfterDelayAndShake()
	{
		Begin("level_3", "mission_survive_all");
		Rocket booster = Fire("EnemyBooster", new Vector3(150, -60, 0), new Vector3(-130, -60, 0));
		Rocket splitter = Fire("EnemySplitter", new Vector3(150, 60, 0), new Vector3(-130, 60, 0));
		Run(3.5f);
		// At 3.5 s the booster still flies at speed 22 and the splitter is whole. By 6.2 s the
		// booster is at 100 and the splitter has burst.
		Assert.Equal(22, booster.RocketSpeed);
		Assert.False(splitter.Exploding);
		Run(2.7f);
		Assert.Equal(100, booster.RocketSpeed);
		Assert.True(splitter.Exploding);
		// The parts are the EnemyMissile rockets within 30 units of the splitter. The same wrap as
		// in Turn brings their heading difference into -180..180 before it is checked against 60
		// degrees to within 1.
		Rocket[] parts = All<Rocket>().Where(r => r.name.StartsWith("EnemyMissile") && (r.transform.position - splitter.transform.position).magnitude < 30).ToArray();
		Assert.Equal(2, parts.Length);
		Assert.Equal(60, Math.Abs(((parts[0].transform.eulerAngles.z - parts[1].transform.eulerAngles.z) % 360 + 540) % 360 - 180), 1);
	}

	// Two fingers down away from the missiles tap the last launched splitter and hold it: one aim shows, its lines
	// swing out and back and out again, and on release the three parts fan out as wide as the lines stand.
	[Fact]
	public void RemotelyHeldSplitterAimsOnceAndFansOutAlongItsSwingingLines()
	{
		Missile m = Launch(EPurchaseID.MISSILE_2, "SplitterButton", "415,300 415,500");
		// Both fingers land far from the missiles. The loop's step sets both touches to
		// Stationary, so only the first of the 150 frames sends Began.
		Touch a = new Touch(0, new Vector2(100, 600), TouchPhase.Began), b = new Touch(1, new Vector2(150, 650), TouchPhase.Began);
		Transform[] lines = null;
		for (int i = 0; i < 150; i++, a.phase = b.phase = TouchPhase.Stationary)
		{
			EngineHost.SetTouches(a, b);
			EngineHost.Frame();
			// Only the lines found in the last frame are kept for the checks.
			lines = All<Transform>().Where(t => t.name == "SplitLine(Clone)").ToArray();
		}
		Assert.Equal(2, lines.Length);
		// aim is the larger of the two line angles, brought into -180..180 from 0.
		float aim = lines.Max(t => Turn(0, t.localEulerAngles.z));
		a.phase = b.phase = TouchPhase.Ended;
		EngineHost.SetTouches(a, b);
		EngineHost.Frame();
		float[] fan = All<Rocket>().Where(r => r.name.StartsWith("SplitPart")).Select(r => Turn(m.transform.eulerAngles.z, r.transform.eulerAngles.z)).OrderBy(z => z).ToArray();
		Assert.Equal(3, fan.Length);
		// Sorted, the outer parts must sit at -aim and +aim relative to the missile's own heading,
		// each within 5 degrees, and aim must be under 45.
		Assert.True(aim < 45 && Math.Abs(fan[2] - aim) < 5 && Math.Abs(fan[0] + aim) < 5, aim + ": " + string.Join(" ", fan));
	}

	// A teleporter tapped from afar jumps toward the end of the path it flies, here round a corner.
	[Fact]
	public void TappedTeleporterAimsAtTheEndOfItsPath()
	{
		Missile m = Launch(EPurchaseID.MISSILE_3, "TeleporterButton", "415,180 445,180");
		// end runs from the missile to the drag's last point in world space. The path goes up from
		// the silo to 415,180, then 30 px right.
		Vector3 end = Camera.main.ScreenToWorldPoint(new Vector3(445, 180, 0)) - m.transform.position;
		// The tap at 100,600 is far from the missile. Afterwards, the turn from the heading toward
		// end to the missile's Direction must be within 3 degrees.
		Play("touch 100,600");
		Assert.InRange(Turn(Mathf.Atan2(end.y, end.x) * Mathf.Rad2Deg, Mathf.Atan2(m.Direction.y, m.Direction.x) * Mathf.Rad2Deg), -3, 3);
	}

	[Fact]
	public void PassingTriggerReportsAnEnemyRocketGettingThroughToTheMission()
	{
		GameManager g = Begin("level_2", "mission_prevent_passing");
		// The mission starts with 5 lives shown. An enemy missile fired from (-150, 100) leftward
		// to (-200, 100) must cost one life within 1 s.
		Assert.Equal("5", g.gui.LifeBar.LifeCountText.Text);
		Fire("EnemyMissile", new Vector3(-150, 100, 0), new Vector3(-200, 100, 0));
		Run(1);
		Assert.Equal("4", g.gui.LifeBar.LifeCountText.Text);
	}

	[Fact]
	public void AutoLauncherLaunchesItsSiloWhenAnEnemyMissileComesNear()
	{
		GameManager g = Begin("level_2", "mission_destroy_defenses");
		RocketBase silo = g.PlayerTeam.transform.Find("Tile3").GetComponentInChildren<RocketBase>();
		// The silo's world position is converted to a screen point for the tap. After 2.5 s the
		// silo must be deployed and ready, not cooling.
		Vector3 p = Camera.main.WorldToScreenPoint(silo.transform.position);
		Play("touch " + p.x + "," + p.y);
		Run(2.5f);
		Assert.True(silo.Deployed && !silo.Cooling);
		// The enemy missile starts 45 units to the right and heads straight at the silo. Up to 15
		// frames (1.5 s) are allowed for the automatic launch.
		Fire("EnemyMissile", silo.transform.position + new Vector3(45, 0, 0), silo.transform.position);
		for (int i = 0; i < 15 && !silo.Cooling; i++) EngineHost.Frame(0.1f);
		Assert.True(silo.Cooling);
		Assert.Contains(All<Missile>(), m => m.TeamID == 0);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void PinchZoomsTheGameCamerasWhenZoomIsOn(bool zoom)
	{
		Begin("level_2", "mission_destroy_defenses", () => CoreGame.Instance.GameData.UseZoom = zoom);
		Camera main = Camera.main, back = GameObject.Find("BackgroundCamera").GetComponent<Camera>();
		float size = main.orthographicSize;
		List<float> sizes = new List<float>();
		for (int i = 0; i <= 3; i++)
		{
			// Two fingers centred on x = 240 start 80 px apart and close by 20 px each frame: 80,
			// 60, 40, 20. The background camera must match the main one on every frame.
			EngineHost.SetTouches(new Touch(0, new Vector2(200 + 10 * i, 400), i == 0 ? TouchPhase.Began : TouchPhase.Moved), new Touch(1, new Vector2(280 - 10 * i, 400), i == 0 ? TouchPhase.Began : TouchPhase.Moved));
			EngineHost.Frame();
			sizes.Add(main.orthographicSize);
			Assert.Equal(main.orthographicSize, back.orthographicSize);
		}
		// With zoom on, the size must have changed by the third frame and must grow further as the
		// fingers close. With zoom off, it never moves.
		if (zoom) Assert.True(sizes[3] > sizes[2] && sizes[2] != size, string.Join(" ", sizes));
		else Assert.All(sizes, s => Assert.Equal(size, s));
	}

	[Theory]
	[InlineData(480, 800, 183.33f)]
	[InlineData(1024, 768, 123.75f)]
	[InlineData(1280, 720, 110f)]
	public void CheckResolutionFitsTheCamerasToTheScreenAspect(int width, int height, float size)
	{
		Start();
		// The screen size is set before the level is loaded directly, without LevelManager, and
		// one frame lets the cameras fit it. Sizes are compared to two decimal places.
		EngineHost.SetScreen(width, height);
		Application.LoadLevel("level_2");
		EngineHost.Frame();
		Assert.Equal(size, Camera.main.orthographicSize, 2);
	}

	[Fact]
	public void TurningTheDeviceSwitchesLayoutsAndShowsTheOrientation()
	{
		// The nuke is bought ahead of the load because the test must find NukeButton. Landscape
		// moves the button, and the upside-down portrait restores the portrait position.
		Begin("level_2", "mission_destroy_defenses", () => CoreGame.Instance.GameData.AddPurchase(EPurchaseID.SPECIAL_NUKE));
		Transform nuke = GameObject.Find("NukeButton").transform;
		Assert.Equal(new Vector3(-60, -180, 0), nuke.localPosition);
		Play("rotate LandscapeLeft");
		Assert.Equal(new Vector3(130, -60, 0), nuke.localPosition);
		Assert.Contains("OrientationText: LandscapeLeft", Play("screen"));
		Play("rotate PortraitUpsideDown");
		Assert.Equal(new Vector3(-60, -180, 0), nuke.localPosition);
	}
}
