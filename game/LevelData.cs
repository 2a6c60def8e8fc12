/*
 * The game's regions and their missions, shipped with the code. Each region is a level scene that
 * LevelManager loads by name; each mission is a mission scene added on top of it with
 * LoadLevelAdditive, holding the mission object named here:
 *
 *   region (level scene)               mission scene                 mission class
 *   Home Front (level_1), open         mission_defend_base           DefendBaseMission (dialogue 0 first)
 *                                      mission_survive_time          SurviveTimeMission
 *                                      mission_survive_waves         SurviveWavesMission
 *                                      mission_kill_units            KillUnitsMission
 *                                      mission_repair_bases          RepairBasesMission
 *   Coastline (level_2), 2000 credits  mission_destroy_defenses      DestroyDefensesMission
 *                                      mission_destroy_enemy_bases   DestroyEnemyBasesMission
 *                                      mission_prevent_passing       PreventPassingMission
 *                                      (not available yet: mission_kill_units again)
 *                                      mission_build_all_bases       BuildAllBasesMission
 *                                      mission_max_time              MaxTimeMission
 *   Frontier (level_3), 5000 credits,  mission_survive_all           SurviveAllMission
 *   behind LevelLockWall               mission_defend_supply_plane   DefendSupplyPlaneMission
 *                                      mission_defend_base           DefendBaseMission, a challenge:
 *                                                                    endless waves (survival)
 *
 * A region with an unlock cost starts locked. Saved progress, locks and scores are put back on
 * these by SaveGameData.
 */
using System.Collections.Generic;

public class LevelData
{
	// regions from this index on can't be bought one by one while SaveGameData.LevelsLocked is set
	public int LevelLockWall = 2;
	public List<LevelDetail> Levels;

	public LevelData()
	{
		Reset();
	}

	// a new game's regions: no progress, no scores, locked where there is an unlock cost
	public void Reset()
	{
		Levels = new List<LevelDetail>();

		LevelDetail level = AddLevel("Home Front", "level_1", 0);
		level.AddMission(new LevelMission("mission_defend_base", "First Strike", "Keep your base standing until the attack ends.", 0));
		level.AddMission(new LevelMission("mission_survive_time", "Hold Out", "Survive until the clock runs down."));
		level.AddMission(new LevelMission("mission_survive_waves", "Wave After Wave", "Survive every wave of missiles."));
		level.AddMission(new LevelMission("mission_kill_units", "Hunter", "Shoot down the marked enemy missiles."));
		level.AddMission(new LevelMission("mission_repair_bases", "Patch Up", "Repair every damaged base."));

		level = AddLevel("Coastline", "level_2", 2000);
		level.AddMission(new LevelMission("mission_destroy_defenses", "Breach", "Destroy the enemy defences."));
		level.AddMission(new LevelMission("mission_destroy_enemy_bases", "Counter Attack", "Destroy every enemy base."));
		level.AddMission(new LevelMission("mission_prevent_passing", "No Way Through", "Let no missile pass your defences."));
		level.AddMission(new LevelMission("mission_kill_units", "Night Hunt", "Coming soon.")).Available = false;
		level.AddMission(new LevelMission("mission_build_all_bases", "Foothold", "Build a base on every site."));
		level.AddMission(new LevelMission("mission_max_time", "Against The Clock", "Win before time runs out."));

		level = AddLevel("Frontier", "level_3", 5000);
		level.AddMission(new LevelMission("mission_survive_all", "Last Stand", "Lose nothing to the attack."));
		level.AddMission(new LevelMission("mission_defend_supply_plane", "Air Cover", "Keep the supply plane flying."));
		level.AddMission(new LevelMission("mission_defend_base", "Siege", "Hold out against endless waves for as long as you can.")).ChallengeMode = true;

		foreach (LevelDetail ld in Levels)
		{
			ld.Loaded(false, ld.UnlockCost > 0, 0, new int[ld.Missions.Count]);
			ld.CountAvailableMissions();
		}
	}

	LevelDetail AddLevel(string region, string scene, int cost)
	{
		LevelDetail level = new LevelDetail(scene);
		level.RegionName = region;
		level.UnlockCost = cost;
		Levels.Add(level);
		return level;
	}
}
