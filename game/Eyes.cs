using UnityEngine;

/// <summary>
/// The eyes on a missile's sprite, taken from a pool: Init readies them once, Reset shows them
/// and starts their animation, Hide hides them and Disable stops them when the missile is put away.
/// </summary>
[RequireComponent(typeof(PackedSprite))]
public class Eyes : MonoBehaviour
{
	private PackedSprite sprite;
	
	void Awake()
	{
		sprite = GetComponent<PackedSprite>();
	}
	
	public void Init()
	{
		Hide();
	}
	
	public void Reset()
	{
		sprite.Hide(false);
		if(sprite.animations.Length > 0)
			sprite.PlayAnim(0);
	}
	
	public void Hide()
	{
		sprite.Hide(true);
	}
	
	public void Disable()
	{
		sprite.StopAnim();
	}
}
