/*
 * Plays the sound effects, one clip per ESoundEffect in Clips (indexed by its value; a missing
 * clip plays nothing, as does NONE). A sound plays through the source given, so it comes from
 * that object, or else through this object's own.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
	public AudioClip[] Clips = new AudioClip[0];
	
	void Awake()
	{
		if(audio == null)
			gameObject.AddComponent<AudioSource>();
	}
	
	public void PlaySound(ESoundEffect effect)
	{
		PlaySound(effect, audio);
	}
	
	public void PlaySound(ESoundEffect effect, AudioSource source)
	{
		int index = (int)effect;
		if(effect == ESoundEffect.NONE || index >= Clips.Length || Clips[index] == null)
			return;
		
		if(source == null)
			source = audio;
		source.PlayOneShot(Clips[index]);
	}
}
