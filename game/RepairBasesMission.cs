/*
 * At the end of the first frame, collects the player's bases whose parent tile starts destroyed,
 * and subscribes to the static repaired-base event if any were found. After each repair it
 * completes once no tracked base is still Nuked. OnDestroy unsubscribes so the static event keeps
 * no handler for a destroyed component.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("Missions/RepairBases")]
public class RepairBasesMission : Mission {
	List<RocketBase> needingRepair = new List<RocketBase>();

	// Use this for initialization
	public override void Start () {
		base.Start();
	}

	void StartGame() {
		StartCoroutine(GetBasesNeedingRepair());
	}

	//wait until after first frame...there be crashes
	IEnumerator GetBasesNeedingRepair() {
		yield return new WaitForEndOfFrame();

		RocketBase[] bases = (RocketBase[])FindObjectsOfType(typeof(RocketBase));

		foreach(RocketBase b in bases) {
			if (b.TeamID == GameManager.instance.PlayerID
				&& b.ParentTile != null
				&& b.ParentTile.StartDestroyed) {
					needingRepair.Add(b);
			}
		}

		Debug.Log(needingRepair.Count + " bases needing repair");

		if (needingRepair.Count > 0) RocketBase.RepairedBaseEvent += RepairedBase;
	}
	
	// Update is called once per frame
	void Update () {
	}

	void OnDestroy() {
		RocketBase.RepairedBaseEvent -= RepairedBase;
	}

	public void RepairedBase(RocketBase b) {
		bool complete = true;

		foreach(RocketBase tracked in needingRepair) {
			// A single base still nuked keeps the mission open, e.g. 3 tracked with 1 still nuked
			// stays incomplete.
			if (tracked.Nuked) complete = false;
		}

		if (complete) {
			MissionComplete();
		}
	}
}
