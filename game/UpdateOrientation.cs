/*
 * Shows the current device orientation name as this object's SpriteText, refreshed every frame.
 */
using UnityEngine;

public class UpdateOrientation : MonoBehaviour
{

    SpriteText text;
	// Use this for initialization
	void Start ()
	{
	    text = gameObject.GetComponent<SpriteText>();
	}
	
	// Update is called once per frame
	void Update ()
	{
        text.Text = Input.deviceOrientation.ToString();
	}
}
