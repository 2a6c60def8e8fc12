/*
 * When more than one team exists, pauses phases and steps a highlight across each base of
 * teams[1], showing "Destroy All Bases". Each base is held for HighlightTime. It then hides the
 * text and highlight and resumes phases.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Missions/DestroyAllBases")]
public class DestroyEnemyBasesMission : Mission {
	public float HighlightTime = 1f;
	public Vector2 HighlightSize = new Vector2(1f, 1f);

	public DestroyEnemyBasesMission() {
	}

	// Use this for initialization
	public override void Start () {
		base.Start();
	}
	
	// Update is called once per frame
	void Update () {
	}

	public override void StartMission ()
	{
		base.StartMission ();
		if (GameManager.instance.teams.Length > 1) {
			//start highlight slides
			StartCoroutine(HighlightBases());
		}
	}

	//highlight the bases, one by one
	IEnumerator HighlightBases() {
		// Phases stay paused for the whole tour, e.g. 3 bases at HighlightTime 1 pause them for
		// about 3 seconds.
		GameManager.instance.PhaseManager.Pause();
		GameManager.instance.Tutorials.CancelBuildCheck();
		GameManager.instance.Tutorials.TutorialText.Hide(false);
		GameManager.instance.Tutorials.TutorialText.Text = "Destroy All Bases";

		// The Length > 1 check in StartMission keeps index 1 in range.
		foreach(RocketBase b in GameManager.instance.teams[1].Bases) {
			GameManager.instance.Tutorials.EnableHighlight(b.transform.position, HighlightSize);
			yield return new WaitForSeconds(HighlightTime);
		}

		GameManager.instance.Tutorials.TutorialText.Hide(true);
		GameManager.instance.Tutorials.DisableHighlight();
		GameManager.instance.PhaseManager.Resume();
	}
}
