/*
 * Slides a banner in and out to show mission briefings, pausing the game while it is up and
 * closing it after a timeout or a tap. StartGame waits for the screen fade to clear, fills the
 * banner from the current mission or level mission, and shows it. FinishedMove runs when each
 * slide ends: it starts the display timers, or after hiding it restores touch, tutorials and
 * phases and starts the mission. ShowInGame shows a result first, then the next mission, then runs
 * queued callbacks.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(PackedSprite))]
public class InfoBar : MonoBehaviour {
	public float TransitionTime;
	public float InfoWaitTime = 5.0f; 
	public float MinDisplayTime = 2.0f;
	public Vector2 StartEndRange;
	public SpriteText MessageText;
	public SpriteText TitleText;
	private FadeInOut fade;
	/// <summary>
	/// Stays false while a slide animation runs, so Update ignores taps and timers until
	/// FinishedMove or FinishedMoveInGame sets it.
	/// </summary>
	private bool transistionComplete;
	private float endTime;
	private float minEndTime;
	private bool showing;
	private PackedSprite thisSprite;
	private PhaseManager phases;
	private int lastTouchCount;
	private bool interrupt;
	private Mission newMission;
	private bool ingame;
	public delegate void CompletedCallback();
	/// <summary>
	/// Callbacks added by ForceInterrupt, invoked once and then cleared when the in-game banner
	/// finally hides.
	/// </summary>
	private event CompletedCallback completedCallback;

	public bool Moving {
		get {
			return showing || !transistionComplete;
		}
	}

	// Use this for initialization
	void Start () {
		thisSprite = GetComponent<PackedSprite>();
		// Tutorials and touch stay off until the banner has slid out again.
		GameManager.instance.TutorialAvailable = false;
		TouchManager.Instance.Disabled = true;
		thisSprite.SetColor(Color.white);
		MessageText.SetColor(Color.yellow);
	}

	private void Go(string title, string brief) {
		TitleText.Text = title;
		MessageText.Text = brief;
		Show(true);
	}

	private void StartGame() {
		StartCoroutine(WaitToStartGame());
	}

	private IEnumerator WaitToStartGame() {
		if(GameManager.instance.GameMode != EGameMode.DEFENSE) {
			TouchManager.Instance.Disabled = false;
			gameObject.SetActiveRecursively(false);
			yield break;
		}

		phases = GameManager.instance.PhaseManager;

		phases.Pause();

		thisSprite.SetColor(Color.white);	
		GameManager.instance.gui.ScreenOverlay.gameObject.SetActiveRecursively(true);
		GameManager.instance.gui.ScreenOverlay.SetColor(new Color(1,1,1,0));

		TouchManager.Instance.Disabled = true;

		fade = UIManager.instance.uiCameras[0].camera.GetComponent<FadeInOut>();
		// Waits for the camera's FadeInOut to reach zero alpha before showing anything.
		while(fade.Alpha > 0) {
			yield return new WaitForEndOfFrame();
		}
		fade.fading = false;
		fade.enabled = false;

		TouchManager.Instance.Disabled = false;


		GameManager.instance.gui.ScreenOverlay.gameObject.SetActiveRecursively(false);
		Mission currentMission = GameManager.instance.CurrentMission;
		if(currentMission != null) {
			Go(currentMission.MissionTitle, currentMission.MissionDetail);
		}
		else {
			LevelMission levelMission = CoreGame.Instance.LevelManager.CurrentLevelMission;
			if(levelMission == null) {
				levelMission = CoreGame.Instance.LevelManager.FindCurrentMission();
			}
			if(levelMission != null) {
				Go(levelMission.MissionTitle, levelMission.MissionDetail);
				Show(true);
			}
			else {
				gameObject.SetActiveRecursively(false);
			}
		}
	}

	/// <summary>
	/// Closes the banner as soon as MinDisplayTime has passed, and callbacks accumulate across
	/// calls.
	/// </summary>
	public void ForceInterrupt(CompletedCallback callback) {
		interrupt = true;
		if(callback != null) {
			completedCallback += callback;
		}
	}

	// Update is called once per frame
	void Update () {
		if(showing && transistionComplete) {
			if(!interrupt) {
				// Only a new touch counts, meaning touchCount went from 0 to above 0 between
				// frames.
				interrupt = Input.touchCount > 0 && lastTouchCount == 0;
			}
			// For example, with MinDisplayTime 2 and InfoWaitTime 5, a tap closes the banner after
			// 2 seconds at the earliest, and it closes by itself after 5.
			if((interrupt && Time.realtimeSinceStartup >= minEndTime) || Time.realtimeSinceStartup >= endTime) {
				if(ingame) {
					ShowInGame(!showing, null, null);
				}
				else {
					Show(!showing);
				}
			}
			lastTouchCount = Input.touchCount;
		}
	}
	
	public void Show(bool value) {
		Vector3 pos = gameObject.transform.localPosition;
		showing = value;
		if(value) {
			interrupt = false;
			gameObject.SetActiveRecursively(true);
			Color c = Color.black;
			c.a = 0.75f;
			GameManager.instance.gui.SetScreenColour(c);
			GameManager.instance.gui.OverlayActive(value);
			// StartEndRange.y is the shown x position and StartEndRange.x the hidden one, and the
			// slide between them takes TransitionTime.
			pos.x = StartEndRange.y;
		}
		else {
			GameManager.instance.TimeStuff.ResumeGame();
			pos.x = StartEndRange.x;
		}
		TouchManager.Instance.Disabled = value;

		transistionComplete = false;

		AnimatePosition.Do(gameObject, EZAnimation.ANIM_MODE.To, pos, EZAnimation.linear, TransitionTime, 0, null, FinishedMove);
	}

	private void FinishedMove(EZAnimation anim) {
		transistionComplete = true;
		if(showing) {
			// The timers use Time.realtimeSinceStartup, which keeps running while the game is
			// paused below.
			minEndTime = Time.realtimeSinceStartup+MinDisplayTime;
			endTime = Time.realtimeSinceStartup+InfoWaitTime;
			GameManager.instance.TimeStuff.PauseGame();
		}
		else {
			if(GameManager.instance != null) {
				GameManager.instance.TutorialAvailable = true;
				TouchManager.Instance.Disabled = false;
				GameManager.instance.gui.OverlayActive(false);
			}

			gameObject.SetActiveRecursively(false);

			if(phases != null) {
				phases.Resume();
				phases = null;
			}

			// The slide-out is the point at which the mission actually starts; a briefing from the
			// level mission alone has no mission script to start.
			if(GameManager.instance.CurrentMission != null) {
				GameManager.instance.CurrentMission.StartMission();
			}
		}
	}
	
	public void ShowInGame(bool value, Mission missionInfo, Mission lastMission) {
		ingame = value;
		thisSprite.SetColor(Color.black);		
		if(value) {
			GameManager.instance.gui.TickerTape.RemoveMessage();
			interrupt = false;

			// A null newMission means this is the first showing: missionInfo is kept for a second
			// showing, and the title reports the last mission's result.
			if(newMission == null) {
				newMission = missionInfo;
				if(lastMission == null || lastMission.Status == EMissionStatus.FAILED) {
					TitleText.Text = "Mission Failed!";
				}
				else {
					TitleText.Text = lastMission.MissionTitle+":\nComplete!";
					GameManager.instance.Sounds.PlaySound(ESoundEffect.MISSION_SUCCESS);
				}
				MessageText.Text = string.Empty;
			}
			else if(missionInfo != null) {
				TitleText.Text = "NEW MISSION!";
				MessageText.Text = missionInfo.MissionDetail;
			}
		}
		else {
		}

		Vector3 pos = gameObject.transform.localPosition;
		showing = value;
		if(value) {
			gameObject.SetActiveRecursively(true);
			Color c = Color.black;
			c.a = 0.75f;
			pos.x = StartEndRange.y;
		}
		else {
			pos.x = StartEndRange.x;
		}
		transistionComplete = false;

		AnimatePosition.Do(gameObject, EZAnimation.ANIM_MODE.To, pos, EZAnimation.linear, TransitionTime, 0, null, FinishedMoveInGame);
	}
	
	private void FinishedMoveInGame(EZAnimation anim) {
		transistionComplete = true;
		if(showing) {
			minEndTime = Time.realtimeSinceStartup+MinDisplayTime;
			// In-game banners close by themselves after a fixed 4 seconds rather than after
			// InfoWaitTime.
			endTime = Time.realtimeSinceStartup+4.0f;
		}
		else {
			if(newMission != null) {
				// For example, ShowInGame(true, next, last) shows the result; when it hides, this
				// call reshows it with next as NEW MISSION!; the following hide runs the callbacks
				// and deactivates the banner.
				ShowInGame(true, newMission, null);
				newMission = null;
			}
			else {
				if(completedCallback != null) {
					completedCallback();
					completedCallback = null;
				}
				GameManager.instance.gui.TickerTape.RemoveMessage();
				gameObject.SetActiveRecursively(false);
			}
		}
	}
}
