using UnityEngine;

/// <summary>
/// Player 1 HUD; single player hides the countdown, wave label, wave skip and progress bar.
/// </summary>
public class Player1HUD : MonoBehaviour
{
	public SpriteText CountdownText;
	public SpriteText FundsText;
	public SpriteText WaveLabel;
	public GameObject WaveSkip;
	public UIProgressBar ProgressBar;
	
	public WaveSkip TimeScaler;
	
	// Use this for initialization
	void Start () {
		// Requires a WaveSkip component on the WaveSkip object.
		TimeScaler = this.WaveSkip.GetComponent<WaveSkip>();
	}
	
	// Update is called once per frame
	void Update () {

	}
	
	public void InitGameMode(EGameMode eGameMode)
	{
		if (eGameMode == EGameMode.SINGLE_PLAYER) // Single Player Settings
		{
			
			CountdownText.gameObject.SetActiveRecursively(false);
			WaveLabel.gameObject.SetActiveRecursively(false);
			WaveSkip.gameObject.SetActiveRecursively(false);
			ProgressBar.gameObject.SetActiveRecursively(false);
		}
		else // Multiplayer Settings
		{
			
		}
	}

}
