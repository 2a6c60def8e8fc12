using UnityEngine;

/// <summary>
/// A help icon the pause menu puts over an object of TargetType; its button calls Clicked, which
/// asks the pause menu to show that type's help.
/// </summary>
public class ContextHelpButton : MonoBehaviour
{
	[HideInInspector]
	public PauseMenu PauseGUI;
	[HideInInspector]
	public System.Type TargetType;
	
	public void Clicked()
	{
		PauseGUI.HelpUsed(TargetType);
	}
}
