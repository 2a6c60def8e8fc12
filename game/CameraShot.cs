/*
 * Plays one shot of a cutscene sequence. Start plays the optional sound and schedules FadeOut
 * after Life seconds. FadeOut then either hides this shot and activates NextShot, playing its
 * animations, or, on the last shot, fades out and loads level_select two seconds later.
 */
using System.Collections.Generic;
using UnityEngine;

public class CameraShot : MonoBehaviour
{
	public AudioClip	Sound;
	public CameraShot   NextShot;
	public List<Animation> Animations;
	
	public float Life = 3.0f;
	
	// Use this for initialization
	void Start()
	{
		if (Sound != null)
			audio.PlayOneShot(Sound);
		
		Invoke("FadeOut", Life);
	}
	
	// Update is called once per frame
	void Update()
	{
	
	}
	
	void FadeIn()
	{
		gameObject.SetActiveRecursively(true);
		foreach (Animation anim in Animations)
		{
			anim.Play();
		}
	}
	
	void FadeOut()
	{
		if (NextShot == null)
		{
			FadeInOut fade = gameObject.GetComponent<FadeInOut>();
			if (fade != null)
			{
				fade.fading = true;
				fade.FadeOut();
			}
			
			Invoke("GoBackToMenu", 2.0f);
		}
		else
		{
			gameObject.SetActiveRecursively(false);
			NextShot.FadeIn();
		}
	}
	
	void GoBackToMenu()
	{
		Application.LoadLevel("level_select");
	}
}
