// Specials, pickups and supply planes, played from the start of a level.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// This fixture's Until advances a chosen game time per frame and returns quietly when time runs
/// out, so each test asserts on its own afterwards.
/// </summary>
public class SpecialsTests : GameTest
{
	// From the menu into a region's level with one of its missions (tutorials done), owning the given purchases.
	static ItemManager InLevel(string level, string mission, params EPurchaseID[] owned)
	{
		Start(1);
		CoreGame.Instance.GameData.MarkAllTutorials(true);
		foreach (EPurchaseID id in owned)
			CoreGame.Instance.GameData.AddPurchase(id);
		CoreGame.Instance.LevelManager.LoadLevel(level, mission);
		// This waits up to 8 seconds of game time and asserts nothing; if the mission never
		// becomes active, the caller's later asserts are the ones that fail.
		Until(() => GameManager.instance != null && GameManager.instance.GameStarted
			&& GameManager.instance.CurrentMission.Status == EMissionStatus.ACTIVE, 8);
		return GameManager.instance.gui.Items;
	}

	// Frames of step seconds until done or max seconds of game have passed.
	static void Until(Func<bool> done, float max, float step = 1f / 60)
	{
		// For example, with max 10 and step 0.05, at most 200 frames run before the loop gives up.
		for (float t = 0; t < max && !done(); t += step)
			EngineHost.Frame(step);
	}

	static int Owned(EPurchaseID id) { return CoreGame.Instance.GameData.GetPurchase(id); }
	static float Funds { get { return GameManager.instance.PlayerTeam.fundsManager.Funds; } }
	static T Find<T>() where T : UnityEngine.Object { return (T)UnityEngine.Object.FindObjectOfType(typeof(T)); }
	/// <summary>
	/// This counts every rocket that is not exploding, on both teams.
	/// </summary>
	static int Flying() { return UnityEngine.Object.FindObjectsOfType(typeof(Rocket)).Cast<Rocket>().Count(r => !r.Exploding); }

	[Fact]
	public void EachSpecialDoesItsJobConsumesOneAndSlidesAway()
	{
		ItemManager items = InLevel("level_1", "mission_defend_base", EPurchaseID.SPECIAL_NUKE, EPurchaseID.SPECIAL_REPAIR, EPurchaseID.SPECIAL_RESET);
		RocketBase silo = GameManager.instance.PlayerTeam.Bases[0];
		// A tap builds on the silo, 2.5 seconds covers its build, and the drag launches from it,
		// leaving it cooling; the level also starts with a ruined base.
		Play("touch 415,116", "wait 2.5", "touch 415,116 415,300 300,500");
		Assert.True(silo.Cooling);
		Assert.Contains(GameManager.instance.PlayerTeam.Bases, b => b.Nuked);

		// Reset clears the silo's cooldown and Repair mends the ruin, each with one click.
		Play("click ResetButton", "click RepairButton", "wait 0.5");
		Assert.False(silo.Cooling);
		Assert.DoesNotContain(GameManager.instance.PlayerTeam.Bases, b => b.Nuked);

		Assert.True(Flying() > 0);
		// The background camera's position is recorded so the nuke's shake can be seen as a change
		// of position.
		Vector3 camera = GameObject.Find("BackgroundCamera").transform.position;
		Play("click NukeButton", "wait 1.3");
		Assert.False(GameManager.instance.Effects.Flash.GetComponent<PackedSprite>().IsHidden());
		Assert.NotEqual(camera, GameObject.Find("BackgroundCamera").transform.position);
		Play("wait 1");
		Assert.Equal(0, Flying());

		// Each special has been used once, so the three saved counts add up to 0 and the buttons
		// have slid away.
		Assert.Equal(0, Owned(EPurchaseID.SPECIAL_NUKE) + Owned(EPurchaseID.SPECIAL_REPAIR) + Owned(EPurchaseID.SPECIAL_RESET));
		Assert.Empty(items.GetComponentsInChildren<SpecialButton>());
	}

	[Fact]
	public void OnlyOwnedSpecialsShowAndAPickedUpOneIsFree()
	{
		ItemManager items = InLevel("level_1", "mission_defend_base", EPurchaseID.SPECIAL_NUKE, EPurchaseID.SPECIAL_NUKE);
		string buttons = Play("screen").Split('\n').Single(l => l.StartsWith("buttons:"));
		Assert.Contains("NukeButton", buttons);
		Assert.DoesNotContain("RepairButton", buttons);
		Assert.DoesNotContain("ResetButton", buttons);

		Play("click NukeButton", "wait 2.2");
		// With two nukes owned, using one leaves one in the save, yet the button stays hidden for
		// the rest of the level.
		Assert.Equal(1, Owned(EPurchaseID.SPECIAL_NUKE));
		Assert.False(items.NukeButton.gameObject.active);

		// a pickup shows a special whose button is hidden, else pays its coins
		for (int i = 0; i < 40 && !items.NukeButton.gameObject.active; i++)
		{
			// The two outcomes are told apart by the number of special buttons shown; there are up
			// to 40 tries for the nuke's button to come back.
			int shown = items.GetComponentsInChildren<SpecialButton>().Length;
			float funds = Funds;
			items.RandomPickup(GameManager.instance.PlayerTeam.transform);
			if (items.GetComponentsInChildren<SpecialButton>().Length == shown)
				Assert.Equal(funds + items.CoinPickupAmount, Funds);
			else
				Assert.Equal(funds, Funds);
		}
		Assert.True(items.NukeButton.gameObject.active);
		Play("click NukeButton");
		// A special that a pickup brought back is used without lowering the saved count, which
		// stays at 1.
		Assert.Equal(1, Owned(EPurchaseID.SPECIAL_NUKE));
	}

	[Fact]
	public void SupplyPlaneDropsGoodiesThatPayWhenTappedThenEndsItsRun()
	{
		InLevel("level_1", "mission_defend_base", EPurchaseID.SPECIAL_NUKE, EPurchaseID.SPECIAL_REPAIR, EPurchaseID.SPECIAL_RESET);
		SupplyManager supply = Find<SupplyManager>();
		// The next plane is already waiting on a timer; CallForSupplies puts one in the air at
		// once without cancelling that timer.
		Assert.True(supply.IsInvoking("SpawnSupplyPlane"));
		supply.CallForSupplies();
		SupplyPlane plane = supply.ActivePlane;
		SupplyPath path = Find<SupplyPath>();
		Until(() => Find<Goodies>() != null, 10, 0.05f);
		Goodies goodies = Find<Goodies>();
		// The crate lands within 20 units of the path node at which goodies are dropped.
		Assert.True((goodies.transform.position - path.Path.nodes[path.NodeToDropGoodiesAt]).magnitude < 20);

		float funds = Funds;
		Vector3 at = Camera.main.WorldToScreenPoint(goodies.transform.position);
		Play("touch " + (int)at.x + "," + (int)at.y);
		Assert.True(goodies == null);
		// The payout must come to between 500 and 520.
		Assert.InRange(Funds - funds, 500, 520);

		Until(() => plane == null, 10, 0.05f);
		Assert.True(plane == null);
		Assert.Null(supply.ActivePlane);
		// Once the plane has left, the next spawn is pending again.
		Assert.True(supply.IsInvoking("SpawnSupplyPlane"));
	}

	[Theory]
	[InlineData(false, EMissionStatus.SUCCESS)]
	[InlineData(true, EMissionStatus.FAILED)]
	public void DefendedPlaneCompletesTheMissionAShotDownOneFailsIt(bool shootDown, EMissionStatus expected)
	{
		InLevel("level_3", "mission_defend_supply_plane");
		Mission mission = Find<DefendSupplyPlaneMission>();
		SupplyPlane plane = Find<SupplyManager>().ActivePlane;
		Assert.NotNull(plane);
		if (shootDown)
		{
			// This waits up to 9 seconds for an enemy rocket, then moves it onto the plane; a
			// single frame is enough for it to explode there.
			Until(() => UnityEngine.Object.FindObjectsOfType(typeof(Rocket)).Cast<Rocket>().Any(r => r.TeamID == 1 && !r.Exploding), 9, 0.05f);
			Rocket enemy = UnityEngine.Object.FindObjectsOfType(typeof(Rocket)).Cast<Rocket>().First(r => r.TeamID == 1 && !r.Exploding);
			enemy.transform.position = plane.transform.position;
			EngineHost.Frame();
			Assert.True(enemy.Exploding);
		}
		Until(() => plane == null, 10, 0.05f);
		Assert.True(plane == null);
		Assert.Equal(expected, mission.Status);
	}

	[Fact]
	public void EnemySupplyRunFliesForTheEnemy()
	{
		InLevel("level_2", "mission_destroy_defenses");
		EnemySupplyManager enemySupply = Find<EnemySupplyManager>();
		Until(() => Find<SupplyPlane>() != null, 16, 0.1f);
		EngineHost.Frame();
		SupplyPlane plane = Find<SupplyPlane>();
		// The plane belongs to team 1, so it is not the player's active plane, and the enemy's
		// spawn timer is paused while it flies.
		Assert.Equal(1, plane.TeamID);
		Assert.Null(Find<SupplyManager>().ActivePlane);
		Assert.False(enemySupply.IsInvoking("SpawnSupplyPlane"));
		Until(() => plane == null, 12, 0.05f);
		Assert.True(plane == null);
		// The enemy's plane drops no goodies, and once it is gone the enemy's next spawn is
		// pending again.
		Assert.Null(Find<Goodies>());
		Assert.True(enemySupply.IsInvoking("SpawnSupplyPlane"));
	}

	// A missile takes any sprite of its team's set, the last one too.
	[Fact]
	public void MissileSpritesComeFromTheWholeSet()
	{
		InLevel("level_1", "mission_defend_base");
		UnitManager units = GameManager.instance.unitManager;
		UnitManager.SpriteArray set = units.RocketSprites[0].TeamSpriteArray[0];
		// The set is replaced by three copies of one sprite with pools of 2, so index 2, the last,
		// has to come up within 20 spawns.
		set.Sprites = new[] { set.Sprites[0], set.Sprites[0], set.Sprites[0] };
		set.InitPools(2);
		int index = 0;
		for (int i = 0; i < 20 && index != 2; i++)
			units.SpawnSprite(EPurchaseID.NONE, 0, Vector3.zero, Quaternion.identity, out index);
		Assert.Equal(2, index);
	}

	[Fact]
	public void TappedEnergyOrbHoldsBackTheWavesUntilItRecharges()
	{
		InLevel("level_2", "mission_destroy_defenses");
		EnergyOrb orb = Find<EnergyOrb>();
		PhaseManager phases = Find<PhaseManager>();
		Play("click EnergyOrb");
		Assert.False(orb.Active);
		Assert.False(orb.collider.enabled);
		Assert.False(phases.Evolving);
		// The orb must become active again within its cooldown plus one second, which turns its
		// collider and the phase evolution back on.
		Until(() => orb.Active, orb.CooldownTime + 1, 0.1f);
		Assert.True(orb.collider.enabled);
		Assert.True(phases.Evolving);
	}
}
