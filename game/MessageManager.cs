/*
 * Holds one current message and drives the GUI message bar. Each PostMessage replaces the text and
 * restarts the hide timer with its stayTime. If the bar is shown and not moving, only its text
 * changes; otherwise the bar is activated again.
 */
using UnityEngine;

public class MessageManager : MonoBehaviour {
	private struct Message {
		public string Text;
		public float Time;
	}

	Message message;

	bool barShown = false;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void MessageUpdate() {
		if (!GameManager.instance.gui.MessageBar.Moving && barShown) {
			GameManager.instance.gui.MessageBar.UpdateText(message.Text);
			// Cancelling first means only the newest message's stay time decides when the bar
			// hides.
			CancelInvoke("HideMessage");
			Invoke("HideMessage", message.Time);
		}
		else {
			barShown = true;
			GameManager.instance.gui.MessageBar.Activate(message.Text);
			CancelInvoke("HideMessage");
			Invoke("HideMessage", message.Time);
		}
	}

	void HideMessage() {
		barShown = false;
		GameManager.instance.gui.MessageBar.Hide();
	}

	public void PostMessage(string text, float stayTime, bool jumpQueue) {
		message.Text = text;
		message.Time = stayTime;
		MessageUpdate();
	}
}
