// Mission rules and the game-over screen, played as the game loads them.
using System;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class MissionTests : GameTest
{
	readonly ITestOutputHelper log;
	public MissionTests(ITestOutputHelper log) { this.log = log; }

	static void Wait(float seconds)
	{
		for (float t = 0; t < seconds; t += 0.1f) EngineHost.Frame(0.1f);
	}

	static GameManager Begin(int region, int mission)
	{
		Start();
		CoreGame.Instance.LevelManager.LoadLevel(region, mission);
		for (int i = 0; i < 400; i++)
		{
			EngineHost.Frame(0.1f);
			GameManager g = GameManager.instance;
			if (g != null && g.GameStarted && !g.gui.Info.gameObject.active) return g;
		}
		throw new Exception("mission did not start: " + Application.loadedLevelName);
	}

	static void KillEnemies()
	{
		GameManager g = GameManager.instance;
		foreach (Missile m in UnityEngine.Object.FindObjectsOfType(typeof(Missile)))
			if (m.TeamID != g.PlayerID && !m.Exploding && !(m is Barrier) && m.Explode(false))
				g.PlayerTeam.KilledUnit(m, true);
	}

	static void Nuke(Team t)
	{
		foreach (RocketBase b in t.GetComponentsInChildren<RocketBase>())
			if (b.CanNuke(1 - t.TeamId, false)) b.TryNuke();
	}

	[Theory]
	[InlineData(0, 0)]
	
	
	
	public void Explore(int r, int m)
	{
		var sw = System.Diagnostics.Stopwatch.StartNew();
		GameManager g = Begin(r, m);
		log.WriteLine("started " + sw.ElapsedMilliseconds + " " + Time.time + " " + g.CurrentMission.GetType().Name);
		string scene = g.CurrentMission.GetType().Name;
		for (int i = 0; i < 200 && !g.GameEnded; i++)
		{
			switch (scene)
			{
				case "DefendBaseMission": g.PlayerTeam.transform.Find("Tile3/Silo").GetComponent<RocketBase>().TryNuke(); break;
				case "PreventPassingMission": 
					foreach (Missile x in UnityEngine.Object.FindObjectsOfType(typeof(Missile)))
						if (x.TeamID != g.PlayerID && !(x is Barrier)) x.transform.position = GameObject.Find("PassingTrigger").transform.position;
					break;
				case "DefendSupplyPlaneMission": if (g.ActiveSupplyPlane != null) g.ActiveSupplyPlane.Explode(); break;
				default: KillEnemies(); break;
			}
			Wait(1);
		}
		log.WriteLine("ended " + sw.ElapsedMilliseconds + " " + Time.time + " " + g.CurrentMission.Status + " " + g.UnitCount);
		for (int k = 0; k < 8; k++) { Wait(0.5f); log.WriteLine(Time.time + " " + Time.timeScale + " " + Time.realtimeSinceStartup + " " + g.gui.GameOverObject.FinishedTransition + " " + g.gui.GameOverObject.gameObject.activeSelf); }
		log.WriteLine(Play("screen"));
	}
}
