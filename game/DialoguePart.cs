using UnityEngine;

/// <summary>
/// Holds one timed line of dialogue and forwards show and hide to its target Character.
/// </summary>
public class DialoguePart {
	public Character Target;
	public string Text;
	public float Delay;
	public float Duration;
	public bool UseBounce = true;
	
	public void Show() {
		Target.ShowDialogue(this);
	}
	
	public void Hide() {
		Target.HideDialogue();
	}
}
