// Playing a defence level: its start, launching, bases and funds, its end.
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayTests : GameTest
{
	static GameManager Gm { get { return GameManager.instance; } }
	static FundsManager Funds { get { return Gm.PlayerTeam.fundsManager; } }

	// A mission (by default the first region's first), loaded as the level list does, by a player who has seen the
	// tutorials; the briefing is tapped away. A change to the level's scene, if given, is made as it loads, before its
	// scripts start.
	static void EnterLevel(bool closeBriefing = true, string mission = "mission_defend_base", string level = "level_1", EPurchaseID bought = EPurchaseID.NONE, System.Action change = null)
	{
		Start(1);
		CoreGame.Instance.GameData.MarkAllTutorials(true);
		if (bought != EPurchaseID.NONE)
			CoreGame.Instance.GameData.AddPurchase(bought);
		CoreGame.Instance.LevelManager.LoadLevel(level, mission);
		if (change != null)
		{
			// the loading scene asks for the level at the end of its first frame; the change is loaded right after it
			while (Application.loadedLevelName != "loading") EngineHost.Frame();
			EngineHost.RegisterScene("change", change);
			Application.LoadLevelAdditive("change");
		}
		EngineHost.Run(3);
		if (closeBriefing)
			Play("touch 240,400", "wait 1");
	}

	static string At(Vector3 world)
	{
		Vector3 p = Camera.main.WorldToScreenPoint(world);
		return p.x.ToString(CultureInfo.InvariantCulture) + "," + p.y.ToString(CultureInfo.InvariantCulture);
	}

	static RocketBase Silo(int tile)
	{
		return Gm.PlayerTeam.transform.Find("Tile" + tile).GetComponentInChildren<RocketBase>();
	}

	static Missile[] Flying(int team)
	{
		return Object.FindObjectsOfType(typeof(Missile)).Cast<Missile>().Where(m => m.TeamID == team && !m.Exploding).ToArray();
	}

	// A tap builds the default launcher on an empty silo; it is ready after its build time.
	static RocketBase Built(int tile)
	{
		Play("touch " + At(Silo(tile).transform.position), "wait 2.5");
		return Silo(tile);
	}

	// A drag from the silo to where the enemy missile will be when a missile of ours gets there.
	static void Shoot(RocketBase silo, Missile enemy)
	{
		Vector3 s = silo.transform.position, p = enemy.transform.position, v = enemy.Direction * enemy.RocketSpeed;
		float t = 0;
		while ((p + v * t - s).magnitude > 70 * t && t < 5) t += 0.02f;
		Play("touch " + At(s) + " " + At(p + v * t));
	}

	// Runs frames until the missile passes within a few units of the point (or the time is up).
	static bool Reaches(Missile m, Vector3 screenPoint, float seconds)
	{
		Vector3 world = Camera.main.ScreenToWorldPoint(screenPoint);
		world.z = m.transform.position.z;
		for (int i = 0; i < seconds * 60; i++, EngineHost.Frame())
			if ((m.transform.position - world).magnitude < 8) return true;
		return false;
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void LevelStartsWithBriefingThenWavesOfEnemyRocketsFlyAtTheBases(bool tap)
	{
		EnterLevel(false);
		Assert.Contains("InfoTitle: First Strike", Play("screen"));
		// a tap closes the briefing once it has shown for a while; untouched it closes after its time
		Play(tap ? "touch 240,400" : "wait 1", "wait 2.5");
		Assert.Equal(tap, !Gm.gui.Info.gameObject.active);
		if (!tap)
			Play("wait 2.5");
		Assert.False(Gm.gui.Info.gameObject.active);
		Assert.Equal(3, Gm.PlayerTeam.ActiveBaseCount);

		Play("wait 1");
		int count = int.Parse(Gm.gui.Player1.CountdownText.Text);
		Play("wait 1");
		Assert.Equal(count - 1, int.Parse(Gm.gui.Player1.CountdownText.Text));
		Play("wait " + count);
		Assert.Equal("1 of 4", Gm.gui.Player1.WaveLabel.Text);
		Assert.Equal("WAVE", Gm.gui.MissionUpdate.TopText.Text);
		Missile enemy = Flying(1).First();
		float before = (enemy.transform.position - Gm.PlayerTeam.transform.position).magnitude;
		Play("wait 2");
		Assert.True((enemy.transform.position - Gm.PlayerTeam.transform.position).magnitude < before - 30);
	}

	// In a scene with no object named UICamera the line is drawn with the main camera. The drawn line fades once lifted.
	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void DragFromSiloLaunchesMissileAlongThePath(bool uiCamera)
	{
		EnterLevel(change: uiCamera ? null : () => GameObject.Find("UICamera").name = "Camera");
		RocketBase silo = Built(1);
		Assert.True(silo.Pathable);
		Play("touch " + At(silo.transform.position) + " 415,250 300,350");
		Assert.True(silo.Cooling);
		Missile m = Flying(0).Single();
		Assert.True(Reaches(m, new Vector3(300, 350, 100), 4));
		Play("wait 2.5");
		Assert.False(Gm.GetComponent<MyLineManager>().IsInvoking("FadeCurveStep"));
	}

	[Fact]
	public void DragFromOwnMissileRedirectsIt()
	{
		EnterLevel();
		RocketBase silo = Built(3);
		Play("touch " + At(silo.transform.position) + " 240,300");
		Missile m = Flying(0).Single();
		Play("touch " + At(m.transform.position) + " 120,300 60,320");
		Assert.True(Reaches(m, new Vector3(60, 320, 100), 4));
	}

	[Fact]
	public void TapOnDroppedCrateCollectsIt()
	{
		EnterLevel();
		Gm.SupplyManager.CallForSupplies();
		Goodies crate = null;
		for (int i = 0; i < 600 && crate == null; i++, EngineHost.Frame())
			crate = (Goodies)Object.FindObjectOfType(typeof(Goodies));
		ItemManager items = Gm.gui.Items;
		float funds = Funds.Funds;
		Play("touch " + At(crate.transform.position));
		Assert.True(crate == null);
		Assert.True(items.NukeButton.gameObject.active || items.RepairButton.gameObject.active || items.ResetButton.gameObject.active
			|| Funds.Funds >= funds + items.CoinPickupAmount);
	}

	[Fact]
	public void MissileThatMeetsEnemyRocketKillsItAndTheKillCounts()
	{
		EnterLevel();
		RocketBase silo = Built(3);
		Play("wait 5");
		Missile enemy = Flying(1).OrderBy(e => e.transform.position.x).First();
		int score = Gm.gui.ScoreBoard.CalculateFinalScore();
		Shoot(silo, enemy);
		Play("wait 5");
		Assert.True(enemy.Exploding || !enemy.gameObject.active);
		Assert.Equal(1, Gm.PlayerTeam.KillCount);
		Assert.Equal(score + Gm.gui.ScoreBoard.KillPoints, Gm.gui.ScoreBoard.CalculateFinalScore());
	}

	// Kills within a second of each other build a combo, which multiplies the reward of each further kill.
	[Fact]
	public void QuickKillsMakeACombo()
	{
		EnterLevel();
		Play("wait 7");
		Missile enemy = Flying(1).First();
		float funds = Funds.Funds;
		for (int i = 0; i < 3; i++)
			Gm.PlayerTeam.KilledUnit(enemy, true);
		Assert.Equal("X 3", Gm.Effects.ComboText.Text);
		Assert.Equal(enemy.RewardForKill * 3.5f, Funds.Funds - funds, 1);
	}

	[Fact]
	public void SiloIsBuiltOnlyWhenFundsCoverItsCost()
	{
		EnterLevel();
		RocketBase silo = Silo(1);
		Funds.SpendFunds(Funds.Funds - 50);
		string screen = Play("touch " + At(silo.transform.position), "screen");
		Assert.Contains("No Funds (100)", screen);
		Play("wait 2.5");
		Assert.False(silo.Building || silo.Deployed);

		Funds.AddFunds(100);
		float funds = Funds.Funds;
		Play("touch " + At(silo.transform.position));
		Assert.True(silo.Building);
		Assert.InRange(Funds.Funds, funds - 100, funds - 99);
		Play("wait 2.5");
		Assert.True(silo.Deployed);
	}

	[Fact]
	public void BuiltSiloUpgradesOnceForItsUpgradeCost()
	{
		EnterLevel();
		RocketBase silo = Built(1);
		float funds = Funds.Funds;
		silo.Upgrade(); // as a networked peer asks it to
		Assert.True(silo.Building);
		Assert.InRange(Funds.Funds, funds - 150, funds - 149);
		Play("wait 2.5");
		Assert.Equal(1, silo.CurrentLevel);
		Assert.False(silo.Building);
		silo.Upgrade();
		Assert.False(silo.Building);
	}

	// The repair special mends every ruin at once and for free; a tap on a ruin pays for a repair that takes its time.
	// An empty ruin off the essential tiles counts among the standing bases once built on, and once only.
	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void RuinedSiloIsRepaired(bool quick)
	{
		EnterLevel();
		RocketBase ruin = Silo(4);
		Assert.True(ruin.Nuked);
		float funds = Funds.Funds;
		int standing = Gm.PlayerTeam.ActiveBaseCount;
		if (quick)
			Gm.PlayerTeam.RepairAll();
		else
			Play("touch " + At(ruin.transform.position));
		Assert.Equal(quick, !ruin.Nuked);
		Assert.InRange(Funds.Funds, funds - (quick ? 0 : ruin.RepairCost), funds + 1);
		Play("wait 5.5");
		Assert.False(ruin.Nuked);
		Assert.Equal(standing, Gm.PlayerTeam.ActiveBaseCount);
		Assert.True(Built(4).Deployed);
		Assert.Equal(standing + 1, Gm.PlayerTeam.ActiveBaseCount);
	}

	// A built silo destroyed (also while it upgrades) and repaired stands deployed again, counted once, and fires.
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void DestroyedBuiltSiloIsRepairedDeployedOnce(bool upgrading)
	{
		EnterLevel();
		RocketBase silo = Built(1);
		int deployed = Gm.PlayerTeam.DeployedCount;
		if (upgrading)
			silo.Upgrade();
		silo.TryNuke();
		Gm.PlayerTeam.RepairAll();
		Assert.True(silo.Deployed);
		Assert.Equal(deployed, Gm.PlayerTeam.DeployedCount);
		Play("touch " + At(silo.transform.position) + " 415,250 300,350");
		Assert.True(silo.Cooling);
		Assert.Single(Flying(0));
	}

	// With the bought remover selected in the unit buttons, a tap on a built silo takes it down, and the remover is
	// deselected; also on a tile that shows no base icons.
	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void RemovedSiloGivesHalfItsCostBack(bool icons)
	{
		EnterLevel(true, "mission_destroy_defenses", "level_2", EPurchaseID.MISSILE_10,
			icons ? null : () => GameObject.Find("PlayerTeam").transform.Find("Tile1").GetComponent<HexTile>().UseBaseIcon = false);
		RocketBase silo = Built(1);
		float funds = Funds.Funds;
		Play("click RemoverButton", "touch " + At(silo.transform.position));
		Assert.False(silo.Deployed);
		Assert.InRange(Funds.Funds, funds + 50, funds + 51);
		Assert.Null(Gm.gui.HUD.CurrentUnit);
	}

	// Beyond the first region the unit buttons show: the basic missile's is never pressed, the splitter's (bought)
	// only while the funds cover it, the teleporter's (not bought) never.
	[Fact]
	public void UnitButtonsAreEnabledOnlyForBoughtUnitsTheFundsCover()
	{
		EnterLevel(true, "mission_destroy_defenses", "level_2", EPurchaseID.MISSILE_2);
		UIRadioBtn[] buttons = Gm.gui.HUD.GetComponentsInChildren<UIRadioBtn>();
		System.Func<string> enabled = () => string.Join(" ", buttons.Where(b => b.controlIsEnabled).Select(b => b.name));
		Assert.Equal("SplitterButton", enabled());
		Funds.SpendFunds(Funds.Funds - 100);
		EngineHost.Frame();
		Assert.Equal("", enabled());
		Funds.AddFunds(100);
		EngineHost.Frame();
		Assert.Equal("SplitterButton", enabled());
	}

	static Transform FieldEdge()
	{
		return Object.FindObjectsOfType(typeof(BoxCollider)).Cast<BoxCollider>().Where(b => b.name == "Border")
			.OrderByDescending(b => b.transform.position.x).First().transform;
	}

	// Every enemy missile turned away into the field's edge, as the game turns them at a supply plane: all
	// gone while the bases stand, the level is won.
	[Fact]
	public void AllEnemyRocketsGoneWhileABaseStandsWins()
	{
		EnterLevel();
		Transform edge = FieldEdge();
		Play("click FastButton", "click FastButton", "click FastButton");
		for (int i = 0; i < 60 * 20 && !Gm.GameEnded; i++, EngineHost.Frame())
			foreach (Missile e in Flying(1)) e.SeekTarget(edge);
		Assert.True(Gm.GameEnded);
		Assert.Equal(0, Gm.UnitCount);
		Assert.Equal(3, Gm.PlayerTeam.ActiveBaseCount);
		Play("wait 4");
		Assert.True(Gm.gui.GameOverObject.gameObject.active);
		Assert.Equal("VICTORY!", Gm.gui.GameOverObject.GameOverText.Text);
	}

	// Enemy missiles turned at the bases (in a mission that does not end when the middle one falls).
	[Fact]
	public void EnemyRocketsThatReachTheBasesDestroyThemAndLosingThemAllLoses()
	{
		EnterLevel(true, "mission_kill_units");
		RocketBase[] bases = { Silo(1), Silo(3), Silo(5) };
		Play("click FastButton", "click FastButton", "click FastButton");
		for (int i = 0; i < 60 * 20 && !Gm.GameEnded; i++, EngineHost.Frame())
			foreach (Missile e in Flying(1)) e.SeekTarget(bases.First(b => !b.Nuked).transform);
		Assert.True(Gm.GameEnded);
		Assert.True(bases.All(b => b.Nuked));
		Assert.Equal(0, Gm.PlayerTeam.ActiveBaseCount);
		Play("wait 4");
		Assert.True(Gm.gui.GameOverObject.gameObject.active);
		Assert.Equal("DEFEAT!", Gm.gui.GameOverObject.GameOverText.Text);
	}
}
