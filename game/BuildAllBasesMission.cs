/*
 * Turns off supply auto-spawn when started, highlights the player team's position after
 * HighlightDelayTime for HighlightTime, then, SlideRepeatTime later, shows the building slides
 * again every SlideRepeatTime. The steps chain through Invoke: StartMission, then the
 * WaitThenHighlight coroutine, then Disable, then ShowSlides. BuiltAllBases turns auto-spawn back
 * on, cancels the pending slide and completes the mission.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Missions/BuildAllBases")]
public class BuildAllBasesMission : Mission {
	public float HighlightDelayTime;
	public float HighlightTime = 1f;
	public Vector2 HighlightSize = new Vector2(1f, 1f);
	public float SlideRepeatTime = 10f;

	// Use this for initialization
	public override void Start () {
		base.Start();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public override void StartMission() {
		base.StartMission();

		GameManager.instance.SupplyManager.AutoSpawnDisabled = true;
		StartCoroutine(WaitThenHighlight(HighlightDelayTime));
	}

	IEnumerator WaitThenHighlight(float time) {
		yield return new WaitForSeconds(time);

		GameManager.instance.Tutorials.EnableHighlight(GameManager.instance.PlayerTeam.transform.position, HighlightSize);
		Invoke("Disable", HighlightTime);
	}

	void Disable() {
		GameManager.instance.Tutorials.DisableHighlight();

		Invoke("ShowSlides", SlideRepeatTime);
	}

	void ShowSlides() {
		// The loop stops rescheduling itself once the mission has succeeded.
		if (Status != EMissionStatus.SUCCESS) {
			GameManager.instance.Tutorials.ShowBuildingSlides();
			Invoke("ShowSlides", SlideRepeatTime);
		}
	}

	public void BuiltAllBases() {
		GameManager.instance.SupplyManager.AutoSpawnDisabled = false;
		CancelInvoke("ShowSlides");

		MissionComplete();
		enabled = false;
	}
}
