/*
 * Plays the game's one-off visual feedback: combo text, boost, warning and notification icons,
 * build-cost popups, explosions, the explosion-radius ring, screen flashes and eyes. Most methods
 * are null-guarded forwards to a referenced component or prefab. Rocket explosions come from a
 * pool of 20 and are staggered by a per-frame counter that Update clears. StartGame must run
 * before SpawnEyes, because it creates the eye pool.
 */
using UnityEngine;
using System.Collections;

public class EffectsManager : MonoBehaviour 
{
	public Transform TeleportFX;
	public Transform BoostFX;
	public PackedSprite WarningIcon;
	public Transform BuildCostFX;
	public Explosion RocketExplosionFX;
	public ExplosionRadius ExplosionRadius;
	public Transform NotificationIcon;
	public ScreenFlash Flash;
	public SpriteText ComboText; 
	public Eyes EyesPrefab;
	
	public int EyePoolSize = 5;
	public float ComboTextFadeTime = 1.0f;
	public Color ComboTextColor = Color.white; 
	
	private BuildCostText buildingEffect;
	private ObjectRecycler<Explosion> explosionRecycler;
	/// <summary>
	/// Counts ExplosionEffect calls since the last Update, so each new explosion knows how many
	/// frames to wait.
	/// </summary>
	private int explosionCount = 0;
	private FadeText fader; 
	private AnimateScale scaler; 
	/// <summary>
	/// Set from the first ShowComboText call until HideComboText runs. While it is set, later calls
	/// only change the number and do not restart the fade, so the text disappears ComboTextFadeTime
	/// after the streak's first call.
	/// </summary>
	public bool comboActive = false; 
	private ObjectRecycler<Eyes > eyePool = null;
	
	void Start () 
	{
		// The cost popup is instantiated once and hidden until ShowCost uses it. If the prefab has
		// no BuildCostText, ShowCost does nothing.
		if (buildingEffect == null)
		{
			Transform costEffect = (Transform)Instantiate(BuildCostFX);
			buildingEffect = costEffect.gameObject.GetComponentInChildren<BuildCostText>();

			if (buildingEffect != null)
			{
				buildingEffect.gameObject.SetActiveRecursively(false);
			}
		}
		
		explosionRecycler = new ObjectRecycler<Explosion>(RocketExplosionFX,20);
	}
	
	void Update () 
	{
		explosionCount = 0;
	}

	public void ShowComboText(int combo)
	{
		
		if (ComboText != null)
		{
			if (comboActive)
			{
				ComboText.Text = "X " + combo.ToString();
			}
			else
			{
				comboActive = true; 
				ComboText.Hide(false);
				ComboText.Text = "X " + combo.ToString();
				
				if (fader != null)
				{
					fader.Stop(); 
				}
				
				// HideComboText is the fade's completion callback. Any earlier fader or scaler is
				// stopped first so that two animations never drive the text at once.
				fader = FadeText.Do(ComboText, EZAnimation.ANIM_MODE.From, 
				                    ComboTextColor, Color.clear, EZAnimation.linear, ComboTextFadeTime, 0,
				                    null, HideComboText);
				
				if (scaler != null)
				{
					scaler.Stop();
				}
				
				scaler = AnimateScale.Do(ComboText.gameObject, EZAnimation.ANIM_MODE.From, new Vector3(3.0f,3.0f,3.0f),
				                         new Vector3(1.0f,1.0f,1.0f), EZAnimation.linear, ComboTextFadeTime ,0,
				                         null, null);
			}
		}
	}
	
	public void HideComboText(EZAnimation anim)
	{
		if (ComboText != null)
		{
			if (scaler != null)
			{
				scaler.Stop();
				scaler = null;
			}

			if (fader != null)
			{
				fader.Stop();
				fader = null;
			}
			
			comboActive = false;
			ComboText.Hide(true); 
		}
	}
	
	#region Visual Effects
	
	public void PlayTeleportEffect()
	{
	}

	public void PlayBoostEffect(Vector3 pos, Quaternion rot)
	{
		GameManager.instance.Sounds.PlaySound(ESoundEffect.BOOST);

		if (BoostFX != null)
		{
			// Offline, the effect is spawned locally, while in a networked session
			// Network.Instantiate in group 0 spawns it for peers too. The prefab's own rotation is
			// combined with rot.
			if (Network.peerType == NetworkPeerType.Disconnected)
			{
				Instantiate(BoostFX,pos,BoostFX.rotation*rot);
			}
			else
			{
				Network.Instantiate(BoostFX,pos,BoostFX.rotation*rot,0);
			}
		}
	}
	
	public void ShowWarningIcon(Transform t)
	{
		PackedSprite p = GameManager.instance.AddSpriteFromPrefab(WarningIcon,t,false); 
		p.GetComponent<WarningIcon>().Reset(); 
	}
	
	public void ShowExplosionRadius(Vector3 pos, float radius)
	{
		if (ExplosionRadius != null)
		{
			ExplosionRadius.StartPulse(pos,radius,3,1); 
		}
	}
	
	//controls the explosions through the pool
	public void ExplosionEffect(Rocket r)
	{
		explosionCount++; 
		
		StartCoroutine(SpawnExplosion(r));
	}
	
	IEnumerator SpawnExplosion(Rocket r)
	{
		GameManager.instance.UnitDestroyed(r); 
		
		// The position is read before waiting, so the explosion appears where the rocket was when
		// this was called.
		Vector3 pos = r.transform.position; 
		
		//wait to see how many explosions happened this frame
		int framesToWait = explosionCount; 

		// The coroutine runs up to its first yield at once, so the count includes this rocket.
		// With three rockets in one frame, they wait 1, 2 and 3 end-of-frames, and their sounds
		// and explosions play on successive frames.
		while(framesToWait > 0)
		{
			yield return new WaitForEndOfFrame(); 
			framesToWait--; 
		}
		
		GameManager.instance.Sounds.PlaySound(r.ExplodeSound); 
		
		SpawnRocketExplosion(r.ExplosionIndex, pos); 
	}
	
	public void ShowCost(Transform b, int value)
	{
		if (buildingEffect !=null)
		{
		    buildingEffect.ShowCostEffect(b,value); 
		}
	}
	
	public void SpawnExplosion(Transform b)
	{
		if (b != null)
		{
			PackedSprite p; 
			// The unit manager's pool for this prefab is used when one exists; otherwise a new
			// copy is instantiated. Either way the sprite plays animation 0 and is deactivated
			// after that animation's length.
			if (!GameManager.instance.unitManager.SpritePools.ContainsKey(ExplodeEffect))
			{
				p = (PackedSprite)Instantiate(ExplodeEffect,b.transform.position, Quaternion.identity);
			}
			else
			{
				ObjectRecycler<PackedSprite> pool = GameManager.instance.unitManager.SpritePools[ExplodeEffect];
				p = pool.NextFree;
				p.transform.position = b.transform.position; 
				p.transform.rotation = Quaternion.identity; 
			}
			p.hideAtStart = false; 
			p.Hide(false); 
			p.PlayAnim(0);
			StartCoroutine(DeactivateSprite(p,p.animations[0].GetLength()));
		}
	}
	
	IEnumerator DeactivateSprite(PackedSprite s, float time)
	{
		yield return new WaitForSeconds(time);
		s.gameObject.SetActiveRecursively(false); 
	}
	
	public void SpawnRocketExplosion(int explosionIndex, Vector3 pos)
	{
		Explosion e = explosionRecycler.NextFree; 
		e.transform.position = pos; 
		e.transform.rotation = Quaternion.identity; 
		e.Reset(explosionIndex); 
	}
	
	public PackedSprite ExplodeEffect;
	
	public void ShowNotificationIcon(Transform t)
	{
		Transform icon = (Transform)Instantiate(NotificationIcon, t.transform.position, Quaternion.identity); 
		FollowTargetOffet follower = icon.gameObject.GetComponent<FollowTargetOffet>();
		
		follower.target = t; 
		
		Destroy(icon.gameObject,icon.animation.clip.length); 
	}
	
	public void BeginScreenFlash(float duration, float delay)
	{
		if (Flash != null)
		{
			Flash.BeginFlash(duration,delay); 
		}
	}
	
	public void EndScreenFlash(float duration, float delay)
	{
		if (Flash != null)
		{
			Flash.EndFlash(duration,delay); 
		}
	}
	
	public Eyes SpawnEyes (Transform EyeLocation, Transform parent)
	{
		// eyePool stays null until StartGame creates it.
		Eyes eye = eyePool.NextFree;

		eye.gameObject.SetActiveRecursively(true); 
		eye.transform.position = EyeLocation.position;
		eye.transform.rotation = EyeLocation.rotation;
		eye.transform.localScale = EyeLocation.localScale;
		eye.transform.parent = parent;
		
		return eye;
	}
	
	#endregion 

	public void StartGame()
	{
		// Creates EyePoolSize eyes up front and initialises each one here, not on every spawn.
		eyePool = new ObjectRecycler<Eyes>(EyesPrefab,EyePoolSize);
		
		foreach(Eyes eye in eyePool.Objects)
		{
			eye.Init();
		}
	}
}
