/*
 * Imposes a time limit. StartGame schedules TimesUp after TimeLimit seconds, shows the timer box
 * and runs HighlightTimer. TimesUp zeroes the timer and fails the mission unless the game has
 * already ended. HighlightTimer pauses phases and build checks for WaitTime, then highlights the
 * timer with a message for HighlightTime, then restores and resumes.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Missions/MaxTime")]
public class MaxTimeMission : Mission {
	public int TimeLimit = 300;
	public float WaitTime = 5f;
	public float HighlightTime = 1f;
	public Vector2 HighlightSize = new Vector2(1f, 1f);

	// Use this for initialization
	public override void Start () {
		base.Start();

	}

	void StartGame() {
		Invoke("TimesUp", TimeLimit);
		GameManager.instance.gui.ShowTimerBox(TimeLimit);

		StartCoroutine(HighlightTimer());
	}

	void TimesUp() {
		if (!GameManager.instance.GameEnded) {
			GameManager.instance.gui.TimerBox.Zero();
			MissionFailed();
		}
	}
	
	// Update is called once per frame
	void Update () {
	}

	public override void StartMission() {
		base.StartMission();
	}

	IEnumerator HighlightTimer() {
		GameManager.instance.PhaseManager.Pause();
		// The earlier CheckBuild value is saved so it is put back as it was, not forced on.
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
