/*
 * Mirrors the saved UseZoom setting on a two-state toggle button. Start sets state 1 for zoom on
 * and state 0 for off, and Clicked writes the state back, treating any state other than 1 as off.
 */
using UnityEngine;

[RequireComponent(typeof(UIStateToggleBtn))]
public class ZoomButton : MonoBehaviour
{
    UIStateToggleBtn thisButton;

    // Use this for initialization
    void Start ()
    {
        thisButton = gameObject.GetComponent<UIStateToggleBtn>();

        thisButton.SetToggleState(CoreGame.Instance.GameData.UseZoom?1:0);
    }

    void Clicked()
    {
        if (thisButton.StateNum == 1)
        {
            CoreGame.Instance.GameData.UseZoom = true;
        }
        else
        {
            CoreGame.Instance.GameData.UseZoom = false;
        }
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
