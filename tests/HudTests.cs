// The in-level messages, the briefing banner and the markers: the message bar, the info bar, the indicator arrow.
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class HudTests : GameTest
{
	static MessageBar Bar { get { return GameManager.instance.gui.MessageBar; } }

	// A first-region mission loaded by name, as the level list does, by a player who has seen the tutorials;
	// returns what the briefing showed, then taps it away.
	static string Enter(string mission = "mission_defend_base")
	{
		CoreGame.Instance.GameData.MarkAllTutorials(true);
		CoreGame.Instance.LevelManager.LoadLevel("level_1", mission);
		EngineHost.Run(3);
		string briefing = Play("screen");
		Play("touch 240,400", "wait 3");
		return briefing;
	}

	static void Post(string text, float stayTime)
	{
		GameManager.instance.messageManager.PostMessage(text, stayTime, false);
	}

	// A message hidden while the bar still rises takes it back to its own place; one posted while it goes down
	// brings it up again.
	[Fact]
	public void MessageBarComesBackToItsPlace()
	{
		Start(1);
		Enter();
		float rest = Bar.transform.position.y;
		Post("NOT READY", 0.1f);
		EngineHost.Run(1);
		Assert.Equal(rest, Bar.transform.position.y, 2);

		Post("NO FUNDS", 0.4f);
		EngineHost.Run(0.5f);
		Post("Cooling", 2);
		EngineHost.Run(1);
		Assert.Equal(rest + Bar.ActiveLocation, Bar.transform.position.y, 2);
		Assert.Equal("Cooling", Bar.GetComponent<SpriteText>().Text);
	}

	// A level mission whose scene holds no mission script: its briefing shows and slides out, and its supply plane
	// comes, without a fault.
	[Fact]
	public void BriefingWithNoMissionScriptSlidesOut()
	{
		Start(1);
		CoreGame.Instance.LevelManager.Data.Levels[0].AddMission(new LevelMission("mission_drill", "Drill", "Watch the sky."));
		EngineHost.RegisterScene("mission_drill", () => { });
		StringWriter log = new StringWriter();
		TextWriter output = Console.Out;
		Console.SetOut(log);
		string briefing;
		try { briefing = Enter("mission_drill"); EngineHost.Run(40); }
		finally { Console.SetOut(output); }
		Assert.Contains("Watch the sky.", briefing);
		Assert.False(GameManager.instance.gui.Info.gameObject.active);
		Assert.DoesNotContain("at InfoBar.", log.ToString());
		// the supply plane of such a level comes as for any mission
		Assert.DoesNotContain("at SupplyManager.", log.ToString());
	}

	// An arrow given a new target while it fades out stays up, on that target.
	[Fact]
	public void IndicatorArrowKeepsItsNewTarget()
	{
		Start(1);
		Enter();
		GameObject go = new GameObject("Arrow");
		go.AddComponent<PackedSprite>();
		IndicatorArrow arrow = go.AddComponent<IndicatorArrow>();
		Transform far = new GameObject("Far").transform;
		far.position = new Vector3(1000, 0, 0);
		arrow.SetTarget(new GameObject("Near").transform);
		EngineHost.Run(0.5f);
		arrow.SetTarget(far);
		EngineHost.Run(1);
		Assert.True(go.active);
		Assert.Equal(far, arrow.target);
	}
}
