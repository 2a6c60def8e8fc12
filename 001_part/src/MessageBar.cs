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
	/// ActiveLocation offset.
	/// </summary>
	public void Activate(string txt) {
		Moving = false;
		MessageText.Text = txt;

		if (!moved) {
			moved = true;
			Vector3 pos = gameObject.transform.position;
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
			Vector3 pos = gameObject.transform.position;
			pos.y -= ActiveLocation;

			Moving = true;

			if (animator != null) animator.Stop();
			animator = AnimatePosition.Do(gameObject, EZAnimation.ANIM_MODE.To, pos,  EZAnimation.linear, TransitionTime, 0, null, FinishedHide);
		}
	}
}
