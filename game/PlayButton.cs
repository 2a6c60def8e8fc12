/*
 * Fades the play button and its background in after FadeDelay seconds, keeping the control
 * disabled until the fade completes. Once clickable, a click loads level 0, mission 0 when the
 * first level's mission progress is 0; otherwise it opens the mission menu.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent (typeof(UIButton))]
public class PlayButton : MonoBehaviour {
	
	public PackedSprite Background;
	public float FadeTime = 2.0f;
	public float FadeDelay = 2.0f;
	
	private UIButton thisButton;
	private bool clickable;
	private List<UIButton> otherButtons = new List<UIButton>();
	private Color normalColour;
	
	/// <summary>
	/// Button and background both start fully transparent. normalColour keeps the button's own
	/// colour with alpha forced to 1, and serves as the fade target.
	/// </summary>
	void Awake() {
		thisButton = this.gameObject.GetComponent<UIButton>();
		this.normalColour = thisButton.color;
		normalColour.a = 1.0f;
		
		Color c = normalColour;
		c.a = 0.0f;
		thisButton.SetColor(new Color(0.0f,0.0f,0.0f,0.0f));
		Background.SetColor(new Color(1.0f,1.0f,1.0f,0.0f));

	}
	
	// Use this for initialization
	void Start () {
		StartCoroutine(DelayedFade(this.FadeDelay));
		thisButton.controlIsEnabled = false;
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	IEnumerator DelayedFade(float wait) {
		yield return new WaitForSeconds(wait);
		
		thisButton.gameObject.active = true;
		// ReadyToClick is the fade's start delegate and FinishedFade its completion delegate. So
		// clickable turns true when the fade begins, but the control is enabled only when it ends.
		FadeSprite.Do(thisButton, EZAnimation.ANIM_MODE.To, normalColour, new EZAnimation.Interpolator(EZAnimation.linear), this.FadeTime, 0.0f, ReadyToClick, FinishedFade);
		FadeSprite.Do(Background, EZAnimation.ANIM_MODE.To, new Color(1.0f,1.0f,1.0f,1.0f), new EZAnimation.Interpolator(EZAnimation.linear), this.FadeTime, 0.0f, null, null);
		
	}
	
	public void ReadyToClick(EZAnimation anim) {
		clickable = true;
	}
	
	public void Clicked() {
		if(this.clickable) {
			iTween.Stop(this.gameObject);
			
			bool rungame = false;
			// Each link is checked for null and an empty level list. Any missing piece leaves
			// rungame false and falls through to the mission menu.
			if(CoreGame.Instance.LevelManager != null && CoreGame.Instance.LevelManager.Data != null && CoreGame.Instance.LevelManager.Data.Levels != null && CoreGame.Instance.LevelManager.Data.Levels.Count > 0) {
				rungame = (CoreGame.Instance.LevelManager.Data.Levels[0].CurrentMissionProgress == 0);
			}
			if(rungame) {
				SocialConduit.ReportAchievement(EAchievement.CLICKED_PLAY, 100.0f);
				CoreGame.Instance.LevelManager.LoadLevel(0, 0);
			}
			else {
				thisButton.gameObject.SetActiveRecursively(true);
				Menu menu = (Menu)FindObjectOfType(typeof(Menu));
				menu.Mission();
			}
		}
	}
	
	void ShowOtherButtons() {
		foreach(UIButton button in otherButtons) {
			FadeSprite.Do(button, EZAnimation.ANIM_MODE.To, new Color(1.0f,1.0f,1.0f,1.0f), new EZAnimation.Interpolator(EZAnimation.linear), 1.0f, 0.0f, null, null);
		}
	}
	
	public void HideSelf(EZAnimation anim) {
		this.gameObject.active = false;
	}
	
	void FinishedFade(EZAnimation anim) {
		thisButton.controlIsEnabled = true;
	}
}
