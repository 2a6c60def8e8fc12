/*
 * Describes one mission: the scene to load for it, its title, brief and detail text, an optional
 * dialogue index, and flags for challenge mode and availability.
 */
using UnityEngine;

/*
 * Store mission specific information
 * 
 */


public class LevelMission
{
	//challenege mode
	public bool ChallengeMode = false;
	public string LevelName = string.Empty;
	public string MissionTitle = "not implemented";			// add title for this level
	public string MissionBrief = "not implemented";			// add breif description
	public string MissionDetail = "not implemented";
	/// <summary>
	/// A value of -1 means no dialogue; LevelManager.LoadLevel goes to the dialogue scene only when
	/// this is 0 or more.
	/// </summary>
	public int DialogueIndex = -1;
	public bool Available = true;
	// the mission's data read from XML text (the dialogue data)
	public System.Xml.XmlDocument XMLdoc;
	public static LevelMission GetFromSerializedString(string xml)
	{
		LevelMission mission = new LevelMission();
		mission.XMLdoc = new System.Xml.XmlDocument();
		mission.XMLdoc.LoadXml(xml);
		return mission;
	}

	public LevelMission()
	{

	}

	public LevelMission(string name, string title, string brief, int dialogue)
	{
		LevelName = name;
		MissionTitle = title;
		MissionBrief = brief;
		MissionDetail = brief;
		DialogueIndex = dialogue;
	}

	public LevelMission(string name, string title, string brief)
	{
		LevelName = name;
		MissionTitle = title;
		MissionBrief = brief;
		MissionDetail = brief;
		DialogueIndex = -1;
	}

	public void Reset()
	{

	}
}
