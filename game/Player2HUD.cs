using UnityEngine;

/// <summary>
/// Player 2 HUD; shown only in single player, hidden otherwise.
/// </summary>
public class Player2HUD : MonoBehaviour
{
	
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	public void InitGameMode(EGameMode eGameMode)
	{
		if (eGameMode == EGameMode.SINGLE_PLAYER) // Single Player Settings
		{
			gameObject.SetActiveRecursively(true);
		}
		else // Multiplayer Settings
		{
			gameObject.SetActiveRecursively(false);
		}
	}
}
