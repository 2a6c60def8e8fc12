/*
 * Plays this object's audio regardless of listener volume, at 0.2 when the game data enables music
 * and silent otherwise.
 */
using UnityEngine;

//no video? setup music instead
public class LevelMusic : MonoBehaviour {
	// Use this for initialization
	void Start () {
		audio.ignoreListenerVolume = true;
        audio.Play();
		if(CoreGame.Instance.GameData.PlayMusic == true)
			audio.volume = 0.2f;
		else audio.volume = 0;
	}

	// Update is called once per frame
	void Update () {
	
	}
}
