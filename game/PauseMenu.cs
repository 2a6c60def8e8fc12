/*
 * Runs the pause overlay. Show(true) activates the menu, brings its AnimateButtons in, darkens the
 * screen and pauses time once every button has entered. Show(false) resumes time, sends the
 * buttons out and deactivates the menu after the longest exit transition. ShowHelp places a help
 * icon over each RocketBase and hides the menu. When helpActive later turns false, Update destroys
 * the icons and clicks the pause button.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PauseMenu : MonoBehaviour {
	public ContextHelpButton BaseHelpButtonPrefab;
	public TextBox HelpTextBox;
	
	private bool helpActive = false;
	private List<ContextHelpButton> helpIcons = new List<ContextHelpButton>();
	PauseButton pausebutton;
	
	private bool helpWasActive = false;
	private bool waitingToShutdown = false;
	public bool Moving = false;
	AnimateButton[] buttons;
	
	void Start () {
		pausebutton = (PauseButton)FindObjectOfType(typeof(PauseButton));
		gameObject.SetActiveRecursively(false);
	}
	
	void Update () {
		// This fires once, on the frame helpActive changes from true to false, because
		// helpWasActive is copied afterwards.
		if(helpWasActive == true && helpActive == false) {
			foreach(ContextHelpButton btn in this.helpIcons) {
				Destroy(btn.gameObject);
			}
			helpIcons.Clear();
			pausebutton.Clicked();
		}
		helpWasActive = helpActive;
	}
	
	IEnumerator Shutdown(float waitTime) {
		waitingToShutdown = true;
		yield return new WaitForSeconds(waitTime);
		gameObject.SetActiveRecursively(false);
		GameManager.instance.gui.OverlayActive(false);
		waitingToShutdown = false;
		Moving = false;
	}
	
	public void Show(bool show) {
		// A Show call while a shutdown is pending and help is open only ends help. Update then
		// removes the icons on its next frame.
		if(waitingToShutdown && helpActive) {
			Debug.Log("help active");
			helpActive = false;
		}
		else if(show == true) {
			GameManager.instance.TimeStuff.CanScale = false;
			gameObject.SetActiveRecursively(true);
			Moving = true;
			buttons = gameObject.GetComponentsInChildren<AnimateButton>();
			// Drop from top of screen
			foreach(AnimateButton ani in buttons) {
				ani.BringIn();
			}
			// WaitForButtons reads the buttons array assigned just above, so that assignment must
			// come first.
			StartCoroutine(WaitForButtons());
			Color c = Color.black;
			c.a = 0.75f;
			GameManager.instance.gui.SetScreenColour(c);
			GameManager.instance.gui.OverlayActive(true);
		}
		else {
			Moving = true;
			GameManager.instance.TimeStuff.CanScale = true;
			GameManager.instance.TimeStuff.ResumeGame();
			// Slide off of the top of the screen
			float maxTransTime = 0.0f;
			foreach(AnimateButton ani in gameObject.GetComponentsInChildren<AnimateButton>()) {
				ani.Exit();
				if(maxTransTime < ani.TransitionTime) {
					maxTransTime = ani.TransitionTime;
				}
			}
			// While help is active no shutdown is scheduled, so the menu object stays active while
			// the help icons are up.
			if(!helpActive) {
				StartCoroutine(Shutdown(maxTransTime));	
			}
		}
	}
	
	IEnumerator WaitForButtons() {
		int i = 0;
		// i advances only past buttons whose entry is complete. An unfinished button makes the
		// loop wait a frame and check the same button again.
		while(i < buttons.Length) {
			if(buttons[i].EnterComplete == true) {
				i++;
			}
			else {
				yield return new WaitForEndOfFrame();
			}
		}
		// Before pausing game, turn timescale back on so mini sequences can run
		GameManager.instance.TimeStuff.CanScale = true;
		GameManager.instance.TimeStuff.PauseGame();
		// CanScale is true only around the PauseGame call, then returns to the false set in
		// Show(true).
		GameManager.instance.TimeStuff.CanScale = false;
		Moving = false;
	}
	
	void ShowHelp() {

		if(helpActive) {
			helpActive = false;
		}
		else {
			RocketBase[] bases = (RocketBase[])FindObjectsOfType(typeof(RocketBase));
			foreach(RocketBase rocketBase in bases) {
				// Each icon sits at its base's x and y with z -30, and is given this menu as
				// PauseGUI.
				ContextHelpButton helpBtn = (ContextHelpButton)Instantiate(this.BaseHelpButtonPrefab, new Vector3(rocketBase.transform.position.x, rocketBase.transform.position.y, -30.0f), Quaternion.identity);
				helpBtn.TargetType = typeof(RocketBase);
				helpBtn.PauseGUI = this;
				helpIcons.Add(helpBtn);
			}

			helpActive = true;
			Show(false);
			Color c = Color.black;
			c.a = 0.0f;
			GameManager.instance.gui.SetScreenColour(c);
		}
		Moving = false;
	}
	
	public void HelpUsed(System.Type type) {
		// Only RocketBase help opens a text box, with this menu as its callback. Any other type
		// just ends help.
		if(type == typeof(RocketBase)) {
			TextBox tb = (TextBox)Instantiate(this.HelpTextBox);
			tb.TitleText.Text = "SILO";
			tb.ContentText.Text = "Choose from a selection\nof units and launch\nagainst incoming missiles";
			tb.SetCallback(this);
		}
		else {
			helpActive = false;
		}
		Moving = false;
	}
	
	public void FinishHelpScreen() {
		helpActive = false;
		Moving = false;
	}
	
	void BackgroundClick() {
		if(helpActive) {
			helpActive = false;
		}
	}
}
