using UnityEngine;

/// <summary>
/// Smoke behind a rocket's exhaust: every PuffInterval a puff (one of PuffCount copies of
/// PuffPrefab, reused in turn) appears here and fades out while the next ones follow. Reset
/// starts the trail afresh and Disable stops it and hides its puffs.
/// </summary>
public class SmokeTrail : MonoBehaviour
{
	public PackedSprite PuffPrefab;
	public int PuffCount = 8;
	public float PuffInterval = 0.1f;
	
	private PackedSprite[] puffs;
	private int next = 0;
	
	public void Reset()
	{
		if(puffs == null)
		{
			puffs = new PackedSprite[PuffPrefab == null ? 0 : PuffCount];
			for(int i = 0; i < puffs.Length; i++)
			{
				puffs[i] = (PackedSprite)Instantiate(PuffPrefab);
			}
		}
		
		Disable();
		if(puffs.Length > 0)
			InvokeRepeating("Puff", 0.0f, PuffInterval);
	}
	
	public void Disable()
	{
		CancelInvoke("Puff");
		foreach(PackedSprite p in puffs)
		{
			p.Hide(true);
		}
	}
	
	void Puff()
	{
		PackedSprite p = puffs[next];
		next = (next + 1) % puffs.Length;
		
		p.transform.position = transform.position;
		p.Hide(false);
		// Each puff has faded away by the time its turn comes again.
		FadeSprite.Do(p, EZAnimation.ANIM_MODE.FromTo, Color.white, Color.clear, EZAnimation.linear, PuffInterval * puffs.Length, 0.0f, null, null);
	}
}
