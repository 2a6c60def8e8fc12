/*
 * Shows a line of dialogue in this character's chat bubble, hiding the bubble when the text is
 * empty, and can play the object's "talk" tween for one second.
 */
using UnityEngine;

public class Character : MonoBehaviour {
	public ChatBubble Chat;
	
	iTweenEvent talkEvent;
	
	protected void Start () {
		try {
			// If the lookup throws ArgumentException, talkEvent stays null and the bounce is
			// skipped.
			talkEvent = iTweenEvent.GetEvent(gameObject, "talk");
		} catch(System.ArgumentException) {
			talkEvent = null;
		}
	}
	
	protected void Update () {
	
	}
	
	public void ShowDialogue(DialoguePart part) {
		if(part.Text == string.Empty) {
			Chat.gameObject.SetActiveRecursively(false);
			return;
		}
		else {
			if(!Chat.gameObject.active) {
				Chat.gameObject.SetActiveRecursively(true);
			}
			Chat.Text = part.Text;
			
			if(part.UseBounce && talkEvent != null) {
				talkEvent.Play();
				Invoke("StopEvent", 1.0f);
			}
		}
	}
	
	void StopEvent() {
		iTween.Stop(gameObject);
	}
	
	public void HideDialogue() {
		Chat.gameObject.SetActiveRecursively(false);
	}
}
