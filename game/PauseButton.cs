using UnityEngine;

public class PauseButton : MonoBehaviour
{
	bool paused;

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{

	}

	/// <summary>
	/// Toggles pause, blocking touch input while the pause menu is shown.
	/// </summary>
	public void Clicked()
	{
		// Ignored while either menu is animating, so the paused flag stays in step with the menu.
		if ( GameManager.instance.gui.PauseMenu.Moving ||
			GameManager.instance.gui.Info.Moving )
		{
			return;
		}

		paused = !paused;

		//refresh tutorial lists if pausing
		if (paused)
		{
			GameManager.instance.layouts.RebuildLists();
		}
		
		if (!paused) 
			gameObject.audio.Play();
		TouchManager.Instance.Disabled = paused;

		// The menu object is activated before Show so hiding animates too.
		GameManager.instance.gui.PauseMenu.gameObject.active = true;
		GameManager.instance.gui.PauseMenu.Show (paused);	
	}
}
