/*
 * Reports enemy rockets entering this trigger to the scene's PreventPassingMission and stops them
 * being focused. Without such a mission, StartGame destroys the parent object and hides the life
 * bar. Nothing is reported in god mode or after the game ends.
 */
using UnityEngine;

public class PassingTigger : MonoBehaviour {
	PreventPassingMission MissionCallback;
	// Use this for initialization
	void Start () {
	
	}

	void StartGame() {
		MissionCallback = (PreventPassingMission)FindObjectOfType(typeof(PreventPassingMission));

		if (MissionCallback == null) {
			Destroy(gameObject.transform.parent.gameObject);
			GameManager.instance.gui.LifeBar.gameObject.SetActiveRecursively(false);
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void OnTriggerEnter(Collider collider) {
		if (GameManager.instance == null) return;
		if (GameManager.instance.GodMode || GameManager.instance.GameEnded) return;

		// Both the Rocket tag and a Rocket component are required, and rockets of the player's own
		// team are ignored.
		if (MissionCallback != null && collider.CompareTag("Rocket")) {
			Rocket rocket = collider.gameObject.GetComponent<Rocket>();
			
			if (rocket != null && rocket.TeamID != GameManager.instance.PlayerID) {
				MissionCallback.MissilePassed(collider.transform);
				rocket.CanFocus = false;
			}
		}
	}
}
