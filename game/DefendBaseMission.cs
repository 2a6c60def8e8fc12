using UnityEngine;

[AddComponentMenu("Missions/DefendSingleBase")]
public class DefendBaseMission : Mission {
	// Use this for initialization
	public override void Start () {
		base.Start();
	}

	void StartGame() {
	
	}
	
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Losing any single special base fails the whole mission.
	/// </summary>
	public void LostBase(SpecialBase specialBase) {
		Debug.Log("lost base");
		MissionFailed();
	}
}
