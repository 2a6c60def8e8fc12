/*
 * Turns sound and music on (state 1) or off (state 0) together, saved in the game data. Sound goes
 * through the listener's volume; level music ignores the listener, so its own volume is set.
 */
using UnityEngine;

[RequireComponent(typeof(UIStateToggleBtn))]
public class AudioButton : MonoBehaviour
{
	UIStateToggleBtn thisButton;

	void Start()
	{
		Reset();
	}

	// shows and applies the saved setting
	public void Reset()
	{
		thisButton = gameObject.GetComponent<UIStateToggleBtn>();
		thisButton.SetToggleState(CoreGame.Instance.GameData.PlayAudio ? 1 : 0);
		Apply();
	}

	void Clicked()
	{
		bool on = thisButton.StateNum == 1;
		CoreGame.Instance.GameData.PlayAudio = on;
		CoreGame.Instance.GameData.PlayMusic = on;
		Apply();
	}

	void Apply()
	{
		AudioListener.volume = CoreGame.Instance.GameData.PlayAudio ? CoreGame.AUDIO_VOLUME : 0f;
		foreach (LevelMusic music in FindObjectsOfType(typeof(LevelMusic)))
		{
			music.audio.volume = CoreGame.Instance.GameData.PlayMusic ? CoreGame.MUSIC_VOLUME : 0f;
		}
	}
}
