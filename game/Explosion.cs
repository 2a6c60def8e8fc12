/*
 * Plays a pooled explosion sprite whose size comes from ExplosionSizes, randomising its scale and,
 * optionally, its z rotation on each Reset.
 */
using UnityEngine; 

public class Explosion : MonoBehaviour
{
	public bool RandomRotation = true;
	
	[System.Serializable]
	public class ExplosionType
	{
		public float ScaleVariation;
		public float StartingScale = 1.0f;
	}
	
	public ExplosionType[] ExplosionSizes; 

	private PackedSprite sprite; 
	
	void Start ()
	{
		sprite = gameObject.GetComponent<PackedSprite>();
	}
	
	public void Reset (int typeIndex)
	{
		if (sprite == null)
		{
			sprite = gameObject.GetComponent<PackedSprite>();
		}
		
		// The scale is StartingScale times one plus a random offset within plus or minus
		// ScaleVariation. For example, StartingScale 2 with variation 0.25 gives a scale between
		// 1.5 and 2.5.
		float newScale = ExplosionSizes[typeIndex].StartingScale; 
		newScale *= 1.0f + Random.Range(-ExplosionSizes[typeIndex].ScaleVariation,
		                            ExplosionSizes[typeIndex].ScaleVariation); 
		transform.localScale = new Vector3(newScale,newScale,newScale); 
		if (RandomRotation)
		{	
			transform.localRotation = Quaternion.Euler(0,0,Random.Range(0,360.0f));
		}
		sprite.PlayAnim(0);
	}
}
