/*
 * Drives the main menu. It sets audio volume from saved settings, fetches an online count for
 * display, switches EZ GUI panels for the store, credits and level select, fades a full-screen
 * overlay, and runs a yes/no question panel. The question flow is asynchronous: AskQuestion shows
 * the panel, and the Answer buttons later set answered and answer, which callers and InfoBox poll.
 */
using UnityEngine;
using System.Collections;

public class Menu : MonoBehaviour {
	public SpriteText missileCountText;
	public UIButton QuestionPanel;
	public UIPanelManager panelManager;
	public LevelSelect LevelSelectPanel;
	public GameObject InputBlocker;
	public Store Store;
	public MeshRenderer ScreenOverlay;
	public PurchaseManager PurchaseManager;
	
	public Transform MultiReason;
	[HideInInspector]
	public bool answered;
	[HideInInspector]
	public bool answer;
	/// <summary>
	/// Set only by Mission, and UpdateActivePanel depends on it.
	/// </summary>
	private LevelSelect ActivePanel;
	[HideInInspector]
	public bool CreditStoreAvailable = true;
	
	private float lastInput;
	private Vector3 lastMouse;
	private int lastTouchCount;
	
	public string highscoreUrl = "http://scores.example/getcount.php";

	void Awake() {
		CoreGame.CheckResolution();
		StopAllCoroutines();

		// Resets the time scale so that menu animations and timers run at normal speed.
		Time.timeScale = 1.0f;
	}

	// Use this for initialization
	void Start () {
		System.GC.Collect();
		PurchaseManager = gameObject.GetComponent<PurchaseManager>();
		if(!CoreGame.Instance.GameData.PlayAudio) {
			// With audio off the listener is muted; with audio on it is set to half volume.
			AudioListener.volume = 0.0f;
		}
		else  {
			AudioListener.volume = 0.5f;
		}
		if(missileCountText != null) {
			missileCountText.Text = "...loading";
			StartCoroutine(getScores());
		}
		CoreGame.Instance.UpdateCreditsText();
	}

	public void ShowCreditStore() {
		if(panelManager != null) {
			panelManager.BringIn("CreditsPanel");
		}
	}

	void WaitForResponse() {
		bool creditStoreReady = true;
		// From the store panel this brings in the credits panel; from any other panel, credits
		// included, it brings in the store panel.
		if(creditStoreReady && string.Equals(panelManager.CurrentPanel.name, "StorePanel", System.StringComparison.CurrentCultureIgnoreCase)) {
			ShowCreditStore();
		}
		else if(string.Equals(panelManager.CurrentPanel.name, "CreditsPanel", System.StringComparison.CurrentCultureIgnoreCase)) {
			panelManager.BringIn("StorePanel");
		}
		else {
			panelManager.BringIn("StorePanel");
		}
	}

	public void ClickedMoneyButton() {
		WaitForResponse();
	}


	private IEnumerator getScores() {
		WWW request = new WWW(highscoreUrl);

		// Yielding on the WWW request resumes this coroutine once the download finishes or fails.
		yield return request; 
		
		if(request.error != null) {
			missileCountText.Text = "<<offine>>";
		}
		else  {
			// The response text is shown unchanged, while any error shows the offline label
			// instead.
			missileCountText.Text = request.text;
		}
	}
	
	// Update is called once per frame
	void Update () {
		// Any key press, mouse movement or change in touch count counts as input and updates
		// lastInput.
		if(Input.anyKeyDown || Input.mousePosition != lastMouse || lastTouchCount != Input.touchCount) {
			lastInput = Time.time;
		}
		
		lastMouse = Input.mousePosition;
		lastTouchCount = Input.touchCount;
		if(Time.time-lastInput > 15.0f) {
		}

	}
	
	public void SetScreenColourFadeIn(Color to, float time) {
		iTween.Stop(ScreenOverlay.gameObject);
		CancelInvoke("DisableOverlay");
		ScreenOverlay.gameObject.active = true;
		iTween.ColorTo(ScreenOverlay.gameObject, to, time);
	}
	
	public void SetScreenColourFadeOut(float time) {
		iTween.Stop(ScreenOverlay.gameObject);
		iTween.FadeTo(ScreenOverlay.gameObject, 0, time);
	
		// The overlay is switched off only once the fade time has passed.
		Invoke("DisableOverlay", time);
	}

	private void DisableOverlay() {
		ScreenOverlay.gameObject.active = false;
	}
	
	public void SetScreenColour(Color c) {
		ScreenOverlay.material.color = c;
	}

	public void Mission() {
		// No level multiplayer
		//=====================
		IRadioButton sel = RadioBtnGroup.GetSelected(0);
		// A selected radio button named DuelButton in group 0 loads the duel scene instead of the
		// level select.
		if(sel != null && sel.name == "DuelButton") {
			Application.LoadLevel("duel_select");
		}
		else {
			panelManager.BringIn("LevelSelectPanel");
			LevelSelectPanel.BringIn();
			ActivePanel = LevelSelectPanel;
		}
	}

	public void FadePlayButton() {

	}

	public void Duel() {
		Transform reason = (Transform)Instantiate(MultiReason);
		Destroy(reason.gameObject, 2.0f);
	}

	public void Play() {
		IRadioButton sel = RadioBtnGroup.GetSelected(0);
		if(sel != null && sel.name == "DuelButton") {
			Application.LoadLevel("duel_select");
		}
		else {
			int i = 0;
			int lastUnlocked = 0;
			bool complete = false;
			// lastUnlocked ends up as the index of the last unlocked level, and complete reflects only that
			// level; for example, with levels unlocked, unlocked, locked, level 1 is loaded.
			foreach(LevelDetail level in CoreGame.Instance.LevelManager.Data.Levels) {
				if(!level.isLocked) {
					lastUnlocked = i;
					complete = level.CurrentMissionProgress >= level.Missions.Count;
					Debug.Log("mission count = "+level.Missions.Count+" mission = "+level.CurrentMissionProgress);
				}
				i++;
			}
			if(complete) {
				Debug.Log("MAYBE YOU SHOULD SELECT A NEW MISSION..............");
			}
			CoreGame.Instance.LevelManager.LoadLevel(lastUnlocked, -1);
		}
	}

	private IEnumerator WaitForAnswer() {
		while(!answered) {
			yield return null;
		}
	}

	public void AnswerTrue() {
		answer = true;
		answered = true;
		QuestionPanel.gameObject.SetActiveRecursively(false);
		Vector3 pos = QuestionPanel.transform.position;
		// A z of 20 pushes the panel back again, while AskQuestion brings it forward to -10.
		pos.z = 20;
		QuestionPanel.transform.position = pos;
		InputBlocker.active = false;
	}

	public void AnswerFalse() {
		answer = false;
		answered = true;
		QuestionPanel.gameObject.SetActiveRecursively(false);
		Vector3 pos = QuestionPanel.transform.position;
		pos.z = 20;
		QuestionPanel.transform.position = pos;
		InputBlocker.active = false;
	}

	public void FacebookButton() {
		Application.OpenURL("http://www.facebook.com/ExampleGameStudio");
	}

	public void TwitterButton() {
		Application.OpenURL("http://www.twitter.com/examplegamestudio");
	}

	public bool AskQuestion(string question, string title, bool yesOnly) {
		answered = false;
		// InputBlocker stays active until AnswerTrue or AnswerFalse switches it off.
		InputBlocker.active = true;
		QuestionPanel.gameObject.SetActiveRecursively(true);
		QuestionPanel.controlIsEnabled = true;
		QuestionPanel questionPanel = QuestionPanel.GetComponent<QuestionPanel>();
		questionPanel.QuestionText.Text = question;
		if(yesOnly) {
			questionPanel.NoButton.SetActiveRecursively(false);
		}
		Vector3 pos = QuestionPanel.transform.position;
		pos.z = -10;
		QuestionPanel.transform.position = pos;
		StartCoroutine(WaitForAnswer());
		// Returns answer as it stood before the reply, since the real reply arrives later through
		// AnswerTrue or AnswerFalse.
		return answer;
	}

	private IEnumerator InfoBox(string message, string title) {
		AskQuestion(message, title, true);
		// Keeps the coroutine alive until the single-button dialog is answered.
		while(!answered) {
			yield return null;
		}
	}

	public void ShowInfoBox(string message, string title) {
		StartCoroutine(InfoBox(message, title));
	}

	public void UpdateActivePanel() {
		Debug.Log("udpate active panel");
		ActivePanel.UpdateStatus(false);
	}
}
