/*
 * Controls game speed and wave skipping in defense mode; StartGame must run first to find the
 * PhaseManager and subscribe to time scale changes. The time scale is 2 raised to currentSpeed.
 * FastWave steps currentSpeed through 0, 1, 2, 3 and back to 0, while a tracked touch with three
 * or more fingers down sets it by vertical swipe distance. SkipWave asks the PhaseManager to skip
 * and hides the button for CooldownTime. UpdateText shows the multiplier, and it resets
 * currentSpeed once the scale drops to 1 or below.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(UIButton))]
public class WaveSkip : MonoBehaviour {
	
	public SpriteText MultiplierText;
	public UIButton SkipButton;
	
	int SpeedupCount = 4;
	float startScale = 1.0f;
	float parLength = 50.0f;
	float currentSpeed = 0.0f;
	PhaseManager phaseManager;
	
	private UIButton thisbutton;
	
	public float CooldownTime = 0.0f;
	
	// Use this for initialization
	void Start () {
		if(MultiplierText != null) {
			MultiplierText.Text = string.Empty;
		}
		thisbutton = gameObject.GetComponent<UIButton>();
		
		
		TouchManager.Instance.EndedTouchEvent += EndTouchCallback;
		
		parLength = parLength * Util.PixelScaleRatio;
	}
	
	public void StartGame() {
		if(GameManager.instance.GameMode == EGameMode.DEFENSE) {
			phaseManager = GameObject.FindObjectOfType(typeof(PhaseManager)) as PhaseManager;
		}
		else {
			gameObject.SetActiveRecursively(false);
		}
		
		TimeManager.TimeScaleChangeEvent += UpdateText;
	}
	
	void OnDestroy() {
		TimeManager.TimeScaleChangeEvent -= UpdateText;
	}
	
	TouchTracker timeTracker = null;
	// Update is called once per frame
	void Update () {
		if(timeTracker != null) {
			if(Input.touchCount >= 3) {
				Vector2 delta = timeTracker.LastTouch.position - timeTracker.FirstTouch.position; //swiping up is positive, down is negative
				// Each parLength of upward swipe adds one step. With a scaled parLength of 50 and
				// a startScale of 1, a 100-unit swipe gives 3, which is a time scale of 8.
				float floatScale = startScale + (delta.y / parLength);
				currentSpeed = Mathf.Clamp(floatScale, 0.0f, SpeedupCount);
				
				GameManager.instance.TimeStuff.SelectTimeScale(Mathf.Pow(2, currentSpeed));
			}
		}
	}
	
	void EndTouchCallback(TouchTracker t) {
		if(timeTracker != null) {
			if(t == timeTracker) {
				timeTracker = null;
			}
		}
	}
	
	public void TrackTimeScale(TouchTracker t) {
		timeTracker = t;
		// Starting from the current speed keeps the scale from jumping when a new swipe begins.
		startScale = currentSpeed;
	}
	
	void UpdateText() {
		if(Time.timeScale > 1.0f) {
			if(MultiplierText != null) {
				MultiplierText.Text = Mathf.RoundToInt(Time.timeScale) + "x";
			}
		}
		else {
			currentSpeed = 0.0f;
			
			if(MultiplierText != null) {
				MultiplierText.Text = string.Empty;
			}
		}
	}
	
	IEnumerator Cooldown(float seconds) {
		SkipButton.gameObject.SetActiveRecursively(false);
		yield return new WaitForSeconds(seconds);
		SkipButton.gameObject.SetActiveRecursively(true);
		SkipButton.SetState(0); //up state
	}
	
	public void ResetWave() {
		currentSpeed = 0.0f;
		GameManager.instance.TimeStuff.SelectTimeScale(1.0f);
	}
	
	public void SkipWave() {
		if(phaseManager != null) {
			Debug.Log("Skipping wave");
			phaseManager.SkipWave();
			StartCoroutine(Cooldown(CooldownTime));
		}
	}
	
	public void FastWave() {
		//Some achievements stuff
		SocialConduit.ReportAchievement(EAchievement.FAST_FORWARDED, 100.0f);
		
		// The modulo keeps the value below SpeedupCount: 3 + 1 wraps to 0, which is a time scale
		// of 1.
		currentSpeed = (currentSpeed + 1) % SpeedupCount;
		GameManager.instance.TimeStuff.SelectTimeScale(Mathf.Pow(2, currentSpeed));
	}
}
