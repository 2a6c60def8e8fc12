using UnityEngine;

/// <summary>
/// Holds references for a yes/no question panel; no behaviour of its own.
/// </summary>
public class QuestionPanel : MonoBehaviour {

	public GameObject YesButton;
	public GameObject NoButton;
	public SpriteText QuestionText;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	}
}
