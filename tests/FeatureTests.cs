// Level features, camera and layouts, tried in the level scenes.
using System;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class FeatureTests : GameTest
{
	readonly ITestOutputHelper log;
	public FeatureTests(ITestOutputHelper log) { this.log = log; }

	static GameManager Begin(string level, string mission)
	{
		Start();
		CoreGame.Instance.LevelManager.LoadLevel(level, mission);
		for (int i = 0; i < 400; i++)
		{
			EngineHost.Frame(0.1f);
			GameManager g = GameManager.instance;
			if (g != null && g.GameStarted && !g.gui.Info.gameObject.active) return g;
		}
		throw new Exception("level did not start: " + Application.loadedLevelName);
	}

	[Fact]
	public void Explore()
	{
		GameManager g = Begin("level_2", "mission_prevent_passing");
		log.WriteLine(Time.time + " " + Play("screen"));
		for (int i = 0; i < 30; i++) { EngineHost.Frame(1f); }
		log.WriteLine(Time.time + " " + Play("screen"));
		log.WriteLine("life " + g.gui.LifeBar.LifeCountText.Text);
	}
}
