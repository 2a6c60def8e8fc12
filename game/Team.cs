/*
 * One side of the game. Its RocketBases sit below it (Team > HexTile > RocketBase); GetBases
 * gathers them once the game starts. ActiveBaseCount counts the bases that must be defended and
 * still stand: those on essential tiles (or on no tile) that do not start destroyed, plus each
 * base the player builds on a new tile, each once: a repaired base counts again, but an empty one
 * on a tile that is not essential can't be hit and counts only once built on. Losing the last of
 * them loses the game for this team.
 * The team also keeps its kills and lives, and its funds through fundsManager.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Team : MonoBehaviour
{
	public int TeamId = 0;
	public Color TeamColor = Color.white;
	public FundsManager fundsManager;
	/// <summary>
	/// Lives of a prevent-passing mission: how many enemy missiles may get through.
	/// </summary>
	public int LifeCount = 5;
	/// <summary>
	/// Missiles fired with no direction head along x toward this point (away from it when
	/// ReverseLaunchDirection is set); without one, toward the GameManager.
	/// </summary>
	public Transform LaunchPoint;
	public bool ReverseLaunchDirection = false;
	
	[HideInInspector]
	public List<RocketBase> Bases = new List<RocketBase>();
	[HideInInspector]
	public int KillCount = 0;
	
	public event Action<Team, Unit> KilledUnitEvent;
	
	private int activeBaseCount = 0;
	private int deployedCount = 0;
	
	public int ActiveBaseCount
	{
		get { return activeBaseCount; }
	}
	
	/// <summary>
	/// Moved by RocketBase as its bases deploy and are removed; once every base of the player's
	/// team stands deployed, a running build-all-bases mission is complete.
	/// </summary>
	public int DeployedCount
	{
		get { return deployedCount; }
		set
		{
			deployedCount = value;
			if(deployedCount == Bases.Count && TeamId == GameManager.instance.PlayerID)
			{
				BuildAllBasesMission m = (BuildAllBasesMission)FindObjectOfType(typeof(BuildAllBasesMission));
				if(m != null && m.enabled && m.Status == EMissionStatus.ACTIVE)
					m.BuiltAllBases();
			}
		}
	}
	
	void Awake()
	{
		if(fundsManager == null)
			fundsManager = GetComponent<FundsManager>();
	}
	
	void OnEnable()
	{
		RocketBase.RepairedBaseEvent += RepairedBase;
	}
	
	void OnDisable()
	{
		RocketBase.RepairedBaseEvent -= RepairedBase;
	}
	
	// BaseRepaired has counted it; an empty base off the essential tiles counts through BaseDeployed instead
	void RepairedBase(RocketBase b)
	{
		if(b.MyTeam == this && !b.Deployed && b.ParentTile != null && !b.ParentTile.EssentialBase)
			activeBaseCount--;
	}
	
	/// <summary>
	/// Networked, each base is also told its team on every peer.
	/// </summary>
	public void GetBases(bool networked)
	{
		Bases.Clear();
		Bases.AddRange(GetComponentsInChildren<RocketBase>());
		activeBaseCount = 0;
		foreach(RocketBase b in Bases)
		{
			if(networked)
				b.Init(TeamId);
			
			HexTile tile = b.ParentTile;
			if(tile == null || (tile.EssentialBase && !tile.StartDestroyed))
				activeBaseCount++;
		}
	}
	
	/// <summary>
	/// The player started building on a tile that was not essential; the base now counts.
	/// </summary>
	public void BaseDeployed()
	{
		activeBaseCount++;
	}
	
	[RPC]
	public void BaseDestroyed()
	{
		activeBaseCount--;
		if(activeBaseCount <= 0 && !GameManager.instance.GameEnded)
			GameManager.instance.EndGame(TeamId);
	}
	
	[RPC]
	public void BaseRepaired()
	{
		activeBaseCount++;
	}
	
	/// <summary>
	/// Called on the player's team for each enemy unit destroyed: counts the kill, feeds the combo
	/// and pays the unit's reward times the combo multiplier. A direct hit and a blast count alike.
	/// </summary>
	public void KilledUnit(Unit u, bool directHit)
	{
		KillCount++;
		
		float reward = u.RewardForKill;
		ComboManager combo = GameManager.instance.ComboManager;
		if(combo != null)
		{
			combo.UnitDestroyed(u);
			reward *= combo.ComboMultiplier;
		}
		if(fundsManager != null)
			fundsManager.AddFunds(reward);
		
		if(KilledUnitEvent != null)
			KilledUnitEvent(this, u);
	}
	
	/// <summary>
	/// Repairs every destroyed base at once, free and without waiting.
	/// </summary>
	public void RepairAll()
	{
		foreach(RocketBase b in Bases)
		{
			b.QuickRepair();
		}
	}
	
	/// <summary>
	/// Ends the cooldown of every intact base and refills the depleted ones.
	/// </summary>
	public void ResetAll()
	{
		foreach(RocketBase b in Bases)
		{
			if(!b.Nuked)
				b.OverrideCooldown();
		}
	}
}
