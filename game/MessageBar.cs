using UnityEngine;

[RequireComponent (typeof(SpriteText))]

public class MessageBar : MonoBehaviour {
	public float TransitionTime;
	public float DisabledLocation;
	public float ActiveLocation;

	private SpriteText MessageText;
	[HideInInspector]
	public bool Moving;
	bool moved = false;
	// Where the bar rests while hidden; both moves aim from here, so one cut short adds no drift.
	private Vector3 restPosition;
	private AnimatePosition animator;

	// Use this for initialization
	void Start () {
		MessageText = GetComponentInChildren<SpriteText>();
		MessageText.Text = string.Empty;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Calling this while already shown only swaps the text, so the bar never climbs past one
	/// ActiveLocation offset; while it is hiding, it rises again.
	/// </summary>
	public void Activate(string txt) {
		MessageText.Text = txt;

		if (!moved || Moving) {
			if (!moved) restPosition = gameObject.transform.position;
			Moving = false;
			moved = true;
			Vector3 pos = restPosition;
			pos.y += ActiveLocation;

			// Stopping the running animation keeps an earlier hide callback from resetting moved
			// after this move starts.
			if (animator != null) animator.Stop();
			animator = AnimatePosition.Do(gameObject, EZAnimation.ANIM_MODE.To, pos,  EZAnimation.linear, TransitionTime, 0, null, FinishedMove);
		}
	}

	void FinishedMove(EZAnimation anim) {
		moved = true;
		animator = null;
	}

	void FinishedHide(EZAnimation anim) {
		Moving = false;
		moved = false;
		animator = null;
	}

	public void UpdateText(string txt) {
		MessageText.Text = txt;
	}

	/// <summary>
	/// Nothing moves unless the bar is up; Moving stays true until FinishedHide runs.
	/// </summary>
	public void Hide() {
		MessageText.Text = string.Empty;

		if (moved) {
			Vector3 pos = restPosition;

			Moving = true;

			if (animator != null) animator.Stop();
			animator = AnimatePosition.Do(gameObject, EZAnimation.ANIM_MODE.To, pos,  EZAnimation.linear, TransitionTime, 0, null, FinishedHide);
		}
	}
}
