/*
 * Shows and sets whether tutorials play. Start puts the toggle in state 0 when level 1 and every
 * tutorial are complete, and in state 1 otherwise. Clicked writes the choice back by passing true
 * to MarkAllTutorials whenever the state is anything but 1.
 */
using UnityEngine;

[RequireComponent(typeof(UIStateToggleBtn))]
public class TutorialButton : MonoBehaviour
{
    private UIStateToggleBtn thisButton;
    private void Start()
    {
        thisButton = gameObject.GetComponent<UIStateToggleBtn>();
        bool completedTutorials =CoreGame.Instance.GameData.TutorialComplete(SaveGameData.ETutorial.LEVEL_1) && CoreGame.Instance.GameData.AllTutorialsComplete();
        thisButton.SetToggleState(completedTutorials ? 0 : 1);
    }
    private void Clicked()
    {
        CoreGame.Instance.GameData.MarkAllTutorials(thisButton.StateNum != 1);
    }

    private void ShowHelp()
    {
    }

    private void Update()
    {
        
    }
}
