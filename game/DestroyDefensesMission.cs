/*
 * Counts the barriers that don't belong to the player. Each one destroyed lowers the count and
 * posts progress, and the mission completes at zero. Once started, barrier slides repeat every
 * BarrierCheckInterval, the first after half that interval. A highlight on this object shows after
 * InfoDelay.
 */
using UnityEngine;

[AddComponentMenu("Missions/DestroyDefenses")]
public class DestroyDefensesMission : Mission {
	public float InfoDelay;
	int barrierCount;
	int maxCount;
	public float HighlightTime = 1f;
	public Vector2 HighlightSize = new Vector2(1f, 1f);
	public float BarrierCheckInterval = 30f;

	// Use this for initialization
	public override void Start () {
		base.Start();
	}
	
	void StartGame() {
		barrierCount = 0;

		Barrier[] barriers  = (Barrier[])FindObjectsOfType(typeof(Barrier));
		foreach(Barrier b in barriers) {
			if (b.TeamId != GameManager.instance.PlayerID) {
				barrierCount++;
			}
		}

		maxCount = barrierCount;

		// With no enemy barriers nothing subscribes, so DestroyedBarrier is never reached.
		if (barrierCount > 0) Barrier.DestroyedBarrierEvent += DestroyedBarrier;
	}

	void CheckBarriers() {
		GameManager.instance.Tutorials.ShowBarrierSlides();
		Invoke("CheckBarriers", BarrierCheckInterval);
	}

	public override void StartMission() {
		Invoke("CheckBarriers", BarrierCheckInterval * 0.5f);
		base.StartMission();
		Invoke("ShowInfo", InfoDelay);
	}

	void ShowInfo() {
		GameManager.instance.Tutorials.EnableHighlight(transform.position, HighlightSize);
		Invoke("Disable", HighlightTime);
	}

	void Disable() {
		GameManager.instance.Tutorials.DisableHighlight();
	}

	public void DestroyedBarrier(Barrier b) {
		if (b.TeamId != GameManager.instance.PlayerID) {
			barrierCount--;

			// Example: maxCount 5 and barrierCount now 3 gives "DESTROYED 2 / 5".
			string msg = "DESTROYED " + (maxCount - barrierCount) + " / " + maxCount;
			GameManager.instance.gui.MissionsInfo.UpdateMission(msg);
			GameManager.instance.gui.TickerTape.ShowMessage(msg, 0.4f);
		}

		// This check sits outside the team test, so the count is checked even when the player's
		// own barrier is destroyed.
		if (barrierCount == 0) {
			MissionComplete();
		}
	}
}
