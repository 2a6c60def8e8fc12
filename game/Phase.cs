/*
 * Spawns one wave of rockets. Spawn calls UnitCount, which records the wave's total and fills each
 * entry's RocketUnit. It then starts one SpawnWithDelay coroutine per LaunchCount; each launches
 * units at base positions or along a spread pattern and aims them at a target. spawnCounts holds
 * one remaining-unit count per wave, which KilledUnit and unlaunched units reduce. Evolve and
 * Devolve scale unit counts and speed between waves.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Phase : MonoBehaviour
{

	public enum EPhasePattern
	{
		RANDOM,
		CASCADE_DOWN,
		CASCADE_UP,
	}
	[Serializable]
	public class LaunchCount
	{
		[SerializeField]
		public int	Count ;
		[SerializeField]
		public int MaxCount ;
		[SerializeField]
		public Transform Unit;

		[HideInInspector]
		public Rocket RocketUnit;
	};
	public EPhasePattern pattern;

	public float delay;
	public float spread = 100f;
	public List<LaunchCount> UnitsToLaunch = new List<LaunchCount>();
	public Transform target;
	public float targetSpread;
	public EPhasePattern targetPattern;
	public float SpeedScale = 1f;
	public bool ScaleSpread = false;

	List<int> spawnCounts = new List<int>(10);

	public static event Action<Phase> StartedPhaseEvent;
	public static event Action<Rocket> SpawnedEnemyEvent;


	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

	IEnumerator SpawnWithDelay(int phaseIndex, LaunchCount c, List<RocketBase> bases)
	{
		int spawnedCount = 0;
		// StartCoroutine runs this body up to its first yield during Spawn. So this index is the
		// entry Spawn has just added.
		int wave = spawnCounts.Count - 1;
		for(int i = 0; i < c.Count; i++)
		{
			// Unit i goes to base i modulo the base count, so the units cycle through the bases.
			RocketBase b = bases != null ? bases[i % bases.Count] : null;
			Vector3 pos = transform.position;
			if(b == null)
			{
				switch(pattern)
				{
				case EPhasePattern.RANDOM:
						pos.y += UnityEngine.Random.Range(-spread, spread);
						break;
					case EPhasePattern.CASCADE_DOWN:
						if(!ScaleSpread)
						{
							pos.y -= spread * i;
						}
						else
						{
							// For example, with spread 100 and Count 4, the scaled cascade puts
							// unit 2 at 50 below the spawner. The unscaled cascade puts it at 200
							// below.
							float off = i * (spread / c.Count);
							pos.y = (transform.position.y - off);
						}
						break;
					case EPhasePattern.CASCADE_UP:
						if(!ScaleSpread)
						{
							pos.y += spread * i;
						}
						else
						{
							float off = i * (spread / c.Count);
							pos.y = (transform.position.y + off);
						}
						break;
				}
			}
			else
				pos = b.transform.position;
			// Units for a nuked base are skipped, with no delay, and are taken off the wave's
			// count at the end.
			if(b == null || !b.Nuked)
			{
				Rocket enemyUnit = c.RocketUnit;
				spawnedCount++;
				Rocket rocket = Rocket.ActivateRocket(enemyUnit, pos, 1, phaseIndex, SpeedScale);

				Vector3 centre = Vector3.zero;
				if(target != null)
				{
					centre = target.position;
					switch(targetPattern)
					{
						case EPhasePattern.RANDOM:
							centre.y += UnityEngine.Random.Range(-targetSpread, targetSpread);
							break;
						case EPhasePattern.CASCADE_DOWN:
							if(!ScaleSpread)
							{
								centre.y -= targetSpread * i;
							}
							else
							{
								float off = i * (targetSpread / c.Count);
								centre.y = (centre.y - off);
							}
							break;
						case EPhasePattern.CASCADE_UP:
							if(!ScaleSpread)
							{
								centre.y += targetSpread * i;
							}
							else
							{
								float off = i * (targetSpread / c.Count);
								centre.y = (centre.y + off);
							}
							break;
					}
				}
				else
				{
					// With no target, the rocket aims at x 0 at its own height and depth, so it
					// flies horizontally.
					centre.z = rocket.transform.position.z;
					centre.y = rocket.transform.position.y;
				}
				Vector3 dir = centre - rocket.transform.position;
				dir.Normalize();
				rocket.SetInitialDirection(dir);
				
				// The constant converts radians to degrees, so the rocket faces its flight
				// direction.
				float angle = Mathf.Atan2(dir.y, dir.x) * 57.29578f;
				rocket.transform.Rotate(new Vector3(0,0,angle));
				
				rocket.MoveTo(centre);
				if(SpawnedEnemyEvent != null)
					SpawnedEnemyEvent(rocket);

				yield return new WaitForSeconds(delay);
			}
		}
		// Takes off the units that were never launched, so that only launched units remain to be
		// killed.
		spawnCounts[wave] -= c.Count - spawnedCount;
	}
	public int UnitCount()
	{
		int total = 0;
		foreach(LaunchCount c in UnitsToLaunch)
		{
			total += c.Count;
			// This fills RocketUnit, which SpawnWithDelay reads, so UnitCount must run before the
			// spawning.
			c.RocketUnit = c.Unit.GetComponent<Rocket>();
		}
		return total;
	}
	public void Spawn(Team team, int phaseIndex)
	{
		// one count per wave, of its units still to come or alive: kills and units not launched take it down
		spawnCounts.Add(UnitCount());
		foreach(LaunchCount c in UnitsToLaunch)
		{
			StartCoroutine(SpawnWithDelay(phaseIndex, c, team == null ? null : team.Bases));
		}

		if(StartedPhaseEvent != null)
			StartedPhaseEvent(this);

	}

	public void DummySpawn(int current)
	{
		if(StartedPhaseEvent != null)
			StartedPhaseEvent(this);

		// Adds a zero count so that wave indices stay aligned even though nothing is spawned.
		spawnCounts.Add(0);

	}

	public void Evolve(PhaseManager phaseManager)
	{
		foreach(LaunchCount c in UnitsToLaunch)
		{
			c.Count += phaseManager.CountGrowRate;
			// For example, Count 5 with a growth of 2 and MaxCount 6 is capped at 6. Devolve then
			// gives 4, not 5, and never goes below 1.
			if(c.MaxCount > 0 && c.Count > c.MaxCount)
				c.Count = c.MaxCount;
		}
		SpeedScale = SpeedScale * phaseManager.SpeedUpRate;
	}
	public void Devolve(PhaseManager phaseManager)
	{
		foreach(LaunchCount c in UnitsToLaunch)
		{
			c.Count = Mathf.Max(1,c.Count - phaseManager.CountGrowRate);
		}
		SpeedScale = SpeedScale / phaseManager.SpeedUpRate;
	}
	public int SpawnedUnitCount(int index)
	{
		// a wave not spawned yet has no count: all of it is still to come
		if(index<spawnCounts.Count)
			return spawnCounts[index];
		return UnitCount();
	}
	public int KilledUnit(int index)
	{
		if(index<spawnCounts.Count)
		{
			// Returns the units left in that wave after this kill. An index with no recorded wave
			// gives 0.
			spawnCounts[index]--;
			return spawnCounts[index];
		}
		return 0;
	}
}
