/*
 * Base mission component. Start copies the brief into an empty detail. It then loads MainLevel
 * when this is the First mission and no GameManager exists; otherwise it registers with
 * GameManager.instance. StartMission marks the mission ACTIVE, posts MissionBrief and pauses
 * phases if PausePhases is set. MissionComplete resumes phases, sets SUCCESS, then either hands
 * off to NextMission or asks the manager to check for the end of the game.
 */
using UnityEngine;

[AddComponentMenu("Missions/Simple")]
public class Mission : MonoBehaviour {
	protected EMissionStatus status;
	public Mission NextMission;

	public bool First;
	public bool PausePhases;
	public string MainLevel = string.Empty;

	public string MissionTitle = "Mission";
	public string MissionBrief = string.Empty;
	public string MissionDetail = string.Empty;
	public bool ShowUnitHUD = true;
	public bool ShowProgressBar = true;

	public bool AllowSupplyPlane = true;

	public int SelectedUnit = -1;

	public EMissionStatus Status {
		get { return status; }
		set { status = value; }
	}

	// Use this for initialization
	public virtual void Start () {
		if (MissionDetail == string.Empty) {
			MissionDetail = MissionBrief;
		}

		GameManager gameManager = (GameManager)FindObjectOfType(typeof(GameManager));

		if (First && gameManager == null && MainLevel != string.Empty) {
			//loading level for mission test
			Debug.Log("testing mission");
			
			//start loading level
			CoreGame.Instance.LevelManager.LoadLevel(MainLevel, Application.loadedLevelName);
		}
		else if (GameManager.instance != null) {
			GameManager.instance.AddMission(this);
		}
	}

	void StartGame() {
		if (First) {
		}
	}

	public virtual void StartMission() {
		//start it
		status = EMissionStatus.ACTIVE;
		GameManager.instance.gui.MissionsInfo.UpdateMission(MissionBrief);

		if (PausePhases) {
			GameManager.instance.PhaseManager.Pause();
		}
	}

	// Update is called once per frame
	void Update () {
	}

	protected void MissionComplete() {
		// The early return makes completion run once, so repeated calls neither resume phases
		// twice nor advance to NextMission again.
		if (status == EMissionStatus.SUCCESS) return;

		if (PausePhases) {
			GameManager.instance.PhaseManager.Resume();
		}
		
		status = EMissionStatus.SUCCESS;

		if (NextMission == null) {
			//success
			GameManager.instance.CheckGameEnded();
		}
		else {
			//got more missions to go
			GameManager.instance.NextMission(NextMission);
		}
	}

	protected void MissionFailed() {
		status = EMissionStatus.FAILED;
		GameManager.instance.CheckGameEnded();
	}
}
