using UnityEngine;

/// <summary>
/// Shows the current mission text in a SpriteText.
/// </summary>
[RequireComponent (typeof (PackedSprite))]
public class MissionBar : MonoBehaviour {
	
	public SpriteText MessageText;
	public string StatusText { get { return MessageText.Text; } }
	
	// Use this for initialization
	void Start () {
		// Starts blank so StatusText is empty until UpdateMission runs.
		MessageText.Text = string.Empty;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void UpdateMission(string txt) {
		MessageText.Text = txt;
	}
}
