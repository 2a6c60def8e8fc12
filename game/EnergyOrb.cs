/*
 * An orb that, when deactivated, fades to half alpha, shrinks to DeactivationScale, turns off its
 * collider and stops the phase manager evolving. After CooldownTime it restores all of these
 * through Activate. The Active flag makes a repeat call to either method do nothing.
 */
using UnityEngine;
using System.Collections;

public class EnergyOrb : MonoBehaviour
{
	public PhaseManager Phaser;

	PackedSprite thisSprite;

	public float CooldownTime = 10f;
	public float TransitionTime = 1f;
	public float DeactivationScale = 0.2f;
	public int TeamId = -1;
	public bool Active = true;

	// Use this for initialization
	void Start () 
	{
		thisSprite = gameObject.GetComponent<PackedSprite>();

	}
	
	// Update is called once per frame
	void Update () 
	{
	}

	IEnumerator StartCooldown(float time)
	{
		yield return new WaitForSeconds(time);
		Activate();
	}

	public void Deactivate()
	{
		if(Active)
		{
			Color halfFaded = Color.white;
			halfFaded.a = 0.5f;
			// The fade and the scale both run over TransitionTime with linear easing and no delay.
			FadeSprite.Do(thisSprite, EZAnimation.ANIM_MODE.To, halfFaded, new EZAnimation.Interpolator(EZAnimation.linear), TransitionTime, 0f, null, null);

			AnimateScale.Do(gameObject, EZAnimation.ANIM_MODE.To, new Vector3(DeactivationScale,DeactivationScale, DeactivationScale), new EZAnimation.Interpolator(EZAnimation.linear), TransitionTime, 0f, null, null);
			Active = false;
			collider.enabled = false;
			Phaser.Evolving = false;
			// The cooldown starts as soon as the orb is deactivated, so the shrink transition runs
			// during that wait.
			StartCoroutine(StartCooldown(CooldownTime));
		}
	}
	public void Activate()
	{
		if(!Active)
		{
			FadeSprite.Do(thisSprite, EZAnimation.ANIM_MODE.To, Color.white, new EZAnimation.Interpolator(EZAnimation.linear), TransitionTime, 0f, null, null);

			AnimateScale.Do(gameObject, EZAnimation.ANIM_MODE.To, new Vector3(1f, 1f, 1f), new EZAnimation.Interpolator(EZAnimation.linear), TransitionTime, 0f, null, null);

			Phaser.Evolving = true;
			Active = true;
			collider.enabled = true;
		}
		
	}
}
