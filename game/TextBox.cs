using UnityEngine;

/// <summary>
/// A help box with a title and a text; closing it removes it and tells the pause menu.
/// </summary>
public class TextBox : MonoBehaviour
{
	public SpriteText TitleText;
	public SpriteText ContentText;

	PauseMenu callback;

	public void SetCallback(PauseMenu menu)
	{
		callback = menu;
	}

	// the close button's method
	void Close()
	{
		if (callback != null)
		{
			callback.FinishHelpScreen();
		}
		Destroy(gameObject);
	}
}
