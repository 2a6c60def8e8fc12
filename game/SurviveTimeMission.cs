/*
 * Runs a countdown. StartMission records the start time, shows the timer box and runs the timer
 * highlight. Update then writes the remaining time as mm:ss each frame and completes the mission
 * when it reaches zero.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Missions/SurviveTime")]
public class SurviveTimeMission : Mission {
	private float startTime;
	bool started;

	public float TargetTimeLength = 1f;
	public float WaitTime = 5f;
	public float HighlightTime = 1f;
	public Vector2 HighlightSize = new Vector2(1f, 1f);

	public SurviveTimeMission() {
	}

	// Use this for initialization
	public override void Start () {
		base.Start();
	}
	
	public override void StartMission() {
		base.StartMission();
		started = true;
		startTime = Time.time;
		GameManager.instance.gui.MissionsInfo.UpdateMission("--");
		// The cast truncates, so a TargetTimeLength of 90.5 shows 90 in the timer box.
		GameManager.instance.gui.ShowTimerBox((int)TargetTimeLength);

		StartCoroutine(HighlightTimer());
	}
	
	// Update is called once per frame
	void Update () {
		if (!started || GameManager.instance.GameEnded) return;

		float elapsed = (Time.time - startTime);
		float remaining = TargetTimeLength - elapsed;

		// Rounding up keeps 00:00 from showing early. For example, 61.2 seconds left gives 62,
		// which shows as "01:02".
		int remainingInt = Mathf.CeilToInt(remaining);

		int sec = remainingInt % 60;
		int minutes = remainingInt/60;
	    
	    string text = string.Format("{0:00}:{1:00}", minutes, sec);
		
		GameManager.instance.gui.MissionsInfo.UpdateMission(text);

		if (remaining <= 0f) {
			MissionComplete();
			// Clearing started stops later frames from reaching MissionComplete again.
			started = false;
		}
	}

	IEnumerator HighlightTimer() {
		GameManager.instance.PhaseManager.Pause();
		// The earlier CheckBuild value is saved so the highlight restores it unchanged.
		bool check = GameManager.instance.Tutorials.CheckBuild;
		GameManager.instance.Tutorials.CheckBuild = false;
		yield return new WaitForSeconds(WaitTime);
		GameManager.instance.Tutorials.ShowHighlightedMessage(GameManager.instance.gui.TimerBox.transform.position, HighlightSize, "You have a time limit.");

		yield return new WaitForSeconds(HighlightTime);

		GameManager.instance.Tutorials.CheckBuild = check;
		GameManager.instance.Tutorials.TutorialText.Hide(true);
		GameManager.instance.Tutorials.DisableHighlight();
		GameManager.instance.PhaseManager.Resume();
	}

}
