/*
 * Shows the life count and gives the number a brief scale punch each time it changes.
 */
using UnityEngine;

public class LifeBar : MonoBehaviour {
	public SpriteText LifeCountText;
	private PunchScale punch;
	public float ScoringPunch = 0.25f;
	public float ScoringPunchTime = 0.5f;
	private Vector3 ScoringPunchMag = new Vector3(0.25f, 0.25f, 0.25f);

	// Use this for initialization
	void Start () {
		ScoringPunchMag = new Vector3(ScoringPunch, ScoringPunch, ScoringPunch);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void UpdateLife(int life) {
		LifeCountText.Text = life.ToString();
		// Only one punch runs at a time; FinishAnim resets the scale to 1 and clears punch so the next
		// change can punch again.
		if(punch == null) {
			punch = PunchScale.Do(LifeCountText.gameObject, ScoringPunchMag, ScoringPunchTime, 0.0f, null, FinishAnim);
		}
	}

	private void FinishAnim(EZAnimation anim) {
		LifeCountText.gameObject.transform.localScale = new Vector3(1, 1, 1);
		punch = null;
	}
}
