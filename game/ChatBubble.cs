using UnityEngine;

/// <summary>
/// Wraps the child SpriteText of a speech bubble; bubbles start hidden and empty.
/// </summary>
public class ChatBubble : MonoBehaviour {
	SpriteText text;
	
	public string Text {
		get {return text.Text;}
		set {text.Text = value;}
	}
	
	// Use this for initialization
	void Start () {
		// Text must not be set before this lookup runs.
		text = GetComponentInChildren<SpriteText>();
		Text = string.Empty; //clears text from editor
		gameObject.SetActiveRecursively(false);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
