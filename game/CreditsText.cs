/*
 * Shows the player's credit count on the attached SpriteText. The count is read once at Start and
 * replaced whenever UpdateText is called.
 */
using UnityEngine;

[RequireComponent (typeof(SpriteText))]
public class CreditsText : MonoBehaviour {
	
	private SpriteText thisText;
	
	// Use this for initialization
	void Start () {
		thisText = this.gameObject.GetComponent<SpriteText>();
		thisText.Text = CoreGame.Instance.GameData.Credits.ToString();
	}
	
	public void UpdateText(int amount) {
		if(this != null && thisText != null) {
			thisText.Text = amount.ToString();
		}
	}
}
