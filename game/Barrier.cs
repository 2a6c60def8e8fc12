/*
 * A barrier that takes a set number of impacts before it is destroyed. Fire clones it at a
 * position, and Init ties the clone to the launching base and its team. Each call to Impacted
 * counts down one hit and shows the damage with a sprite or by darkening the colour. On the last
 * hit it raises DestroyedBarrierEvent, pays the player and frees the base's slot.
 */
using UnityEngine;
using System.Collections;
using System;

public class Barrier : Unit
{
	public int TeamId = -1;
	public float KillReward = 50f;
	public bool UseDepth = true;
	public float ImpactDisabledTime;

	public int HitCount;
	public bool UseDamageSprites;
	public int DamageSpriteCount;

	private int maxHitCount; 

	private PackedSprite thisSprite;

	private Color startColour = Color.white;

	private RocketBase myBase;

	private bool angled = false;

	public static event Action<Barrier> DestroyedBarrierEvent;

	// Use this for initialization
	public override void Start()
	{
		thisSprite = gameObject.GetComponent<PackedSprite>();

		// Start stores the starting hit total so that Impacted can turn the hits left into a
		// damage fraction.
		maxHitCount = HitCount;

		Vector3 pos = transform.position;
		if(UseDepth) pos.z = GameLayers.BARRIER_DEPTH;
		transform.position = pos;

		startColour = thisSprite.color;

		if(UseDamageSprites)
			thisSprite.PlayAnim("no_damage");
	}
	IEnumerator Cooldown(float time)
	{
		iTween.Pause(gameObject);
		yield return new WaitForSeconds(time);
		iTween.Resume(gameObject);
	}
	public void Impacted()
	{
		// A barrier with no hits left is never destroyed here; only the impact pause below applies
		// to it.
		if(HitCount > 0)
		{
			HitCount--;
			if(HitCount == 0)
			{
				if(DestroyedBarrierEvent != null)
				{
					DestroyedBarrierEvent(this);
				}
				if(GameManager.instance.PlayerTeam.fundsManager != null)
				{
					GameManager.instance.PlayerTeam.fundsManager.AddFunds(KillReward);
					GameManager.instance.gui.ScoreBoard.ScorePoints(EScoringEvent.KILLED_BARRIER);
				}

				if(myBase != null)
				{
					myBase.ResetCooldown();
					myBase.unit = null;
				}

				Destroy(gameObject);
				return;
			}
			else if(UseDamageSprites && maxHitCount > 0)
			{
				// For example, with 4 max hits, 3 left and 4 damage sprites, percent is 0.25 and
				// index is 1, then 2 after the increment, so "dmg2" plays if that animation
				// exists.
				float percent = ((float)maxHitCount - HitCount)/maxHitCount;
				int index = (int)(percent * DamageSpriteCount);
				index ++;
				if(index > 0)
				{
					string name = "dmg"+index.ToString();
					UVAnimation anim = thisSprite.GetAnim(name);
					if(anim != null)
						thisSprite.PlayAnim(anim);
				}
			}
			else
			{
				// For example, with 4 max hits and 3 left, the colour moves a quarter of the way
				// from the start colour to black.
				float percent = 1f - ((float)HitCount/maxHitCount);
				Color c = Color.Lerp( startColour, Color.black, percent);
				thisSprite.SetColor (c);
			}
		}

		if(ImpactDisabledTime > 0)
		{
			StartCoroutine(Cooldown(ImpactDisabledTime));
		}
	}

	[RPC]
	void ClientSetTeamID(int teamID)
	{
		TeamId = teamID;
	}

	public void Init(RocketBase b)
	{
		if(Network.peerType != NetworkPeerType.Disconnected)
		{
			// Other peers get the team by RPC. The local clone already has TeamId, because Fire
			// set it on the source before Instantiate copied that object.
			networkView.RPC("ClientSetTeamID", RPCMode.Others, b.TeamID); 
		}
		else
		{
			ClientSetTeamID(b.TeamID); 
		}

		myBase = b;
	}
	public override Transform Fire(RocketBase b, Vector3 pos, Vector3 d, TracedPath path)
	{
		myBase = b;
		TeamId = b.TeamID;

		GameObject barrierObject;
		if(Network.peerType == NetworkPeerType.Disconnected)
			barrierObject = (GameObject)Instantiate(gameObject, pos, Quaternion.identity);
		else
			barrierObject = (GameObject)Network.Instantiate(gameObject, pos, Quaternion.identity, 0);

		Barrier barrier = barrierObject.GetComponent<Barrier>();
		barrier.Init(b);

		return barrierObject.transform;
	}

	public void OnTouchBegin()
	{
		angled = !angled;
		gameObject.transform.rotation = Quaternion.Euler(0,0, angled ? 90 : 0);
	}

	public IEnumerator Explode()
	{
		yield return new WaitForSeconds(UnityEngine.Random.Range(0f,1f));
		// Unity treats a destroyed object as null, so a barrier removed during the random wait is
		// skipped.
		if(this != null)
		{
			GameManager.instance.Effects.SpawnExplosion(transform);
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// Static events outlive scene objects, so this removes every subscriber.
	/// </summary>
	public static void ResetEvent()
	{
		DestroyedBarrierEvent = null;
	}
}
