/*
 * Counts the player's kills toward TargetCount, listening on the player team's KilledUnitEvent
 * from StartMission on. StartMission sets the status itself instead of calling the base, so
 * MissionBrief isn't posted and phases aren't paused.
 */
using UnityEngine;

[AddComponentMenu("Missions/KillUnits")]
public class KillUnitsMission : Mission {
	public int TargetCount = 1;
	int localCount = 0;
	public EPurchaseID KillID = EPurchaseID.NONE;

	Ticker.SpeedMessagePair tickerMessage = null;

	// Use this for initialization
	public override void Start () {
		base.Start();
	}

	public override void StartMission() {
		GameManager.instance.PlayerTeam.KilledUnitEvent += KilledUnit;
		GameManager.instance.gui.MissionsInfo.UpdateMission("Intercept 0 / " + TargetCount);

		status = EMissionStatus.ACTIVE;
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void KilledUnit(Team team, Unit u) {
		if (status != EMissionStatus.ACTIVE) return;
		if (team.TeamId != GameManager.instance.PlayerID) return;

		int killCount = team.KillCount;

		// With KillID set, only kills of that purchase type count, tallied in localCount.
		// Otherwise the team's total KillCount is used, e.g. KillCount 4 with TargetCount 5 shows
		// "Intercept 4 / 5".
		if (KillID != EPurchaseID.NONE) {
			if (u.PuchaseID == KillID) {
				localCount++;
				killCount = localCount;
			}
			else return;
		}

		string msg = "Intercept " + killCount + " / " + TargetCount;
		GameManager.instance.gui.MissionsInfo.UpdateMission(msg);

		// A ticker message that is still showing is rewritten in place, so quick kills don't stack
		// new ticker entries.
		if (tickerMessage != null && !tickerMessage.Complete) {
			//only update the existing message
			tickerMessage.Message = msg;
			GameManager.instance.gui.TickerTape.UpdateMessage(tickerMessage);
		}
		else {
			tickerMessage = GameManager.instance.gui.TickerTape.ShowMessage(msg, 0.2f);
		}

		if (killCount >= TargetCount) {
			tickerMessage = null;

			MissionComplete();
		}
	}
}
