/*
 * Counts the waves the player survives, rechecked whenever the player team kills a unit. The loop
 * moves surviveCount past each earlier phase that PhaseManager reports as survived, updating the
 * progress text, and completes the mission at TargetCount.
 */
using UnityEngine;

[AddComponentMenu("Missions/SurviveWaves")]
public class SurviveWavesMission : Mission {
	int surviveCount;
	PhaseManager phases;
	public int TargetCount = 1;

	// Use this for initialization
	public override void Start () {
		base.Start();
	}

	void StartGame() {
		GameManager.instance.PlayerTeam.KilledUnitEvent += KilledUnit;
		GameManager.instance.gui.MissionsInfo.UpdateMission("Survive 0 / " + TargetCount);
		phases = (PhaseManager)FindObjectOfType(typeof(PhaseManager));
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void KilledUnit(Team team, Unit u) {
		if (status != EMissionStatus.ACTIVE) return;
		if (team.TeamId != GameManager.instance.PlayerID) return;

		// Example: with CurrentPhase 3 and waves 0 and 1 survived, the count moves from 0 to 2 and
		// stops at the first wave not survived.
		while (surviveCount < phases.CurrentPhase && phases.SurvivedWave(surviveCount)) {
			Debug.Log("SURVIVED WAVE " + surviveCount);

			surviveCount++;

			GameManager.instance.gui.MissionsInfo.UpdateMission("Survive " + surviveCount + " / " + TargetCount);

			if (surviveCount >= TargetCount) {
				MissionComplete();
				return;
			}
		}
	}
}
