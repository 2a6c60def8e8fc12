/*
 * Gives the player lives taken from PlayerTeam.LifeCount, and each MissilePassed call spends one
 * and updates the life bar. The call that reaches zero shows a failure slide at the missile and
 * fails the mission three seconds later. With WaitToComplete off, StartGame marks the mission
 * SUCCESS. The intro highlight over the PassingTigger shows InfoDelay after StartMission, and also
 * after StartGame when ForceInfo is set.
 */
using UnityEngine;

[AddComponentMenu("Missions/PreventPassing")]
public class PreventPassingMission : Mission {
	public float InfoDelay;
	public bool ForceInfo;
	public float HighlightTime = 1f;
	public Vector2 HighlightSize = new Vector2(1f, 1f);
	public string IntroMessage = "Stop All Missiles Passing Your Defenses";
	public bool WaitToComplete = true;

	int passCount = 1;

	/// <summary>
	/// Lets the failure slide and Fail be scheduled at most once.
	/// </summary>
	bool once = true;

	void StartGame() {
		GameManager.instance.gui.LifeBar.gameObject.SetActiveRecursively(true);
		passCount = GameManager.instance.PlayerTeam.LifeCount;
		GameManager.instance.gui.LifeBar.UpdateLife(passCount);
		if (ForceInfo) {
			StartInfo();
		}

		if (!WaitToComplete) {
			status = EMissionStatus.SUCCESS;
		}
	}
	
	// Update is called once per frame
	void Update () {
	}

	public override void StartMission() {
		base.StartMission();
		StartInfo();
	}

	void StartInfo() {
		Invoke("ShowInfo", InfoDelay);
	}

	void ShowInfo() {
		// With no trigger in the scene, no highlight shows and Disable is not scheduled.
		PassingTigger trigger = (PassingTigger)FindObjectOfType(typeof(PassingTigger));
		if (trigger != null) {
			GameManager.instance.Tutorials.ShowHighlightedMessage(trigger.transform.position, HighlightSize, IntroMessage);
			Invoke("Disable", HighlightTime);
		}
	}

	void Disable() {
		GameManager.instance.Tutorials.DisableHighlight();
		GameManager.instance.Tutorials.TutorialText.Hide(true);
	}

	public bool MissilePassed(Transform missile) {
		if (!GameManager.instance.GameEnded && passCount > 0) {
			passCount--;
			GameManager.instance.gui.LifeBar.UpdateLife(passCount);

			if (passCount == 0 && once) {
				//show message
				GameManager.instance.Tutorials.ShowMissionFailedSlide(missile, new Vector2(1f, 1.5f), "Too Many Missiles Got Through...");

				//fail this mission
				once = false;
				Invoke("Fail", 3f);
			}

			// True only when a life was actually spent. Once lives reach zero or the game has
			// ended, calls return false.
			return true;
		}
		
		return false;
	}

	void Fail() {
		MissionFailed();
	}
}
