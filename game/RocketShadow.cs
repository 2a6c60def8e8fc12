using UnityEngine;

/// <summary>
/// Gives a sprite a shadow: a copy of ShadowPrefab kept at Drop from it. The shadow is made on
/// the first InitShadow and kept with the sprite, outside its children, so it survives the sprite
/// being emptied and pooled; Disable puts it away.
/// </summary>
public class RocketShadow : MonoBehaviour
{
	public PackedSprite ShadowPrefab;
	public Vector3 Drop = new Vector3(3.0f, -3.0f, 0.1f);
	
	private PackedSprite shadow;
	
	public void InitShadow()
	{
		if(shadow == null && ShadowPrefab != null)
			shadow = (PackedSprite)Instantiate(ShadowPrefab);
		
		if(shadow != null)
		{
			shadow.gameObject.SetActiveRecursively(true);
			shadow.Hide(false);
			LateUpdate();
		}
	}
	
	void LateUpdate()
	{
		if(shadow != null)
		{
			shadow.transform.position = transform.position + Drop;
			shadow.transform.rotation = transform.rotation;
		}
	}
	
	public void Disable()
	{
		if(shadow != null)
			shadow.gameObject.SetActiveRecursively(false);
	}
}
