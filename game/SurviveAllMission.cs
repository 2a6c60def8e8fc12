/*
 * Marks itself ACTIVE in StartGame and listens on the player team's KilledUnitEvent. A kill
 * reported after the game has started, with UnitCount at zero or below, sets SUCCESS directly
 * rather than through MissionComplete.
 */
using UnityEngine;

[AddComponentMenu("Missions/SurviveAll")]
public class SurviveAllMission : Mission {
	int surviveCount;
	PhaseManager phases;

	// Use this for initialization
	public override void Start () {
		base.Start();
	}

	void StartGame() {
		GameManager.instance.PlayerTeam.KilledUnitEvent += KilledUnit;
		phases = (PhaseManager)FindObjectOfType(typeof(PhaseManager));

		status = EMissionStatus.ACTIVE;
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void KilledUnit(Team team, Unit u) {
		if (status != EMissionStatus.ACTIVE) return;
		if (GameManager.instance.GameStarted && GameManager.instance.UnitCount <= 0) {
			status = EMissionStatus.SUCCESS;
		}
	}
}
