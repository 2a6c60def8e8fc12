/*
 * Spawns a Warp on this tile at a fixed interval while the tile's base exists and is not nuked,
 * giving each one a limited lifetime. When the base becomes nuked, the power effect shrinks to
 * near zero. After a delay of RepairTime, it grows back over the base's own repair time while
 * fading from red to white. The base's LongRepair is called RepairTime seconds after the nuke is
 * seen.
 */
using UnityEngine;

[RequireComponent (typeof(HexTile))]
public class WarpGenerator : MonoBehaviour {
	private bool wasNuked = false;
	public Warp WarpPrefab;
	
	public PackedSprite PowerFX;
	private HexTile thisTile;
	private PackedSprite fxSprite;
	
	public float SpawnFrequency = 5.0f;
	public float WarpLifetime = 10.0f;
	public float RepairTime = 10.0f;
	public float DestroyedFXScale = 0.01f;
	
	// Use this for initialization
	void Start () {
		thisTile = gameObject.GetComponent<HexTile>();
		InvokeRepeating("SpawnWarp", SpawnFrequency, SpawnFrequency);
		
		fxSprite = Instantiate(PowerFX, transform.position + new Vector3(0.0f, 0.0f, -0.2f), Quaternion.identity) as PackedSprite;
		fxSprite.transform.parent = transform;
	}
	
	// Update is called once per frame
	void Update () {
		if(thisTile.Base != null) {
			// wasNuked holds the previous frame's state, so this block runs only on the frame the
			// nuke flag turns true.
			if(thisTile.Base.Nuked && !wasNuked) {
				fxSprite.gameObject.transform.localScale = new Vector3(DestroyedFXScale, DestroyedFXScale, DestroyedFXScale);
				AnimateScale.Do(fxSprite.gameObject, EZAnimation.ANIM_MODE.FromTo, new Vector3(DestroyedFXScale, DestroyedFXScale, DestroyedFXScale),
						new Vector3(1.0f, 1.0f, 1.0f), EZAnimation.linear, thisTile.Base.RepairTime, RepairTime, null, null);
				FadeSprite.Do(fxSprite, EZAnimation.ANIM_MODE.FromTo, Color.red, Color.white, EZAnimation.linear, thisTile.Base.RepairTime, RepairTime, null, null);
				Invoke("RepairBase", RepairTime);
			}
			wasNuked = thisTile.Base.Nuked;
		}
	}

	void RepairBase() {
		thisTile.Base.LongRepair();
	}
	
	void SpawnWarp() {
		if(thisTile.Base != null && !thisTile.Base.Nuked) {
			Warp myWarp = Instantiate(WarpPrefab, transform.position, Quaternion.identity) as Warp;
			myWarp.LifeTime = WarpLifetime;
		}
	}
}
