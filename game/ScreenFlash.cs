using UnityEngine;

/// <summary>
/// A full-screen sprite that flashes: BeginFlash fades it in to FlashColour, EndFlash fades it
/// out again and hides it, each after its delay and over its duration.
/// </summary>
[RequireComponent(typeof(PackedSprite))]
public class ScreenFlash : MonoBehaviour
{
	public Color FlashColour = Color.white;
	
	private PackedSprite sprite;
	
	void Awake()
	{
		sprite = GetComponent<PackedSprite>();
		sprite.Hide(true);
	}
	
	public void BeginFlash(float duration, float delay)
	{
		Color clear = FlashColour;
		clear.a = 0.0f;
		sprite.SetColor(clear);
		sprite.Hide(false);
		FadeSprite.Do(sprite, EZAnimation.ANIM_MODE.FromTo, clear, FlashColour, EZAnimation.linear, duration, delay, null, null);
	}
	
	public void EndFlash(float duration, float delay)
	{
		Color clear = FlashColour;
		clear.a = 0.0f;
		FadeSprite.Do(sprite, EZAnimation.ANIM_MODE.To, clear, EZAnimation.linear, duration, delay, null, Finished);
	}
	
	void Finished(EZAnimation anim)
	{
		sprite.Hide(true);
	}
}
