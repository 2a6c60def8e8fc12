using UnityEngine;

/// <summary>
/// A shield over a base: while Active it takes the hits meant for the base, HitCount of them,
/// and then drops.
/// </summary>
public class Shield : MonoBehaviour
{
	public int HitCount = 1;
	
	public bool Active
	{
		get { return gameObject.active && HitCount > 0; }
	}
	
	public void Impacted()
	{
		HitCount--;
		GameManager.instance.Effects.SpawnExplosion(transform);
		if(HitCount <= 0)
			gameObject.SetActiveRecursively(false);
	}
}
