/*
 * Calls in a supply plane and registers itself as that plane's ActiveMission. Any Failed call
 * fails the mission. Each Success call lowers PlaneCount, and the mission completes when it
 * reaches zero, e.g. 2 → 1 → 0.
 */
using UnityEngine;

[AddComponentMenu("Missions/DefendSupply")]
public class DefendSupplyPlaneMission : Mission {
	SupplyManager supply;
	public int PlaneCount = 1;

	// Use this for initialization
	public override void Start () {
		supply = (SupplyManager)FindObjectOfType(typeof(SupplyManager));
		base.Start();
	}
	
	public override void StartMission() {
		base.StartMission();
		if (supply != null) {
			supply.CallForSupplies();
			supply.ActivePlane.ActiveMission = this;
		}
	}

	public void Failed() {
		MissionFailed();
	}

	public void Success() {
		PlaneCount--;

		if (PlaneCount == 0) {
			MissionComplete();
			enabled = false;
		}
	}
}
