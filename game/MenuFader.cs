/*
 * Toggles a set of sprites between hidden and fully opaque with linear fades, starting them
 * transparent and inactive. TryFade flips the faded flag. Fading back out also dismisses the panel
 * manager's current panel when it is named OptionsPanel. Sprites are activated before fading in
 * but deactivated only in the completion callback, so they stay visible while fading out.
 */
using UnityEngine;
using System.Collections.Generic;

public class MenuFader : MonoBehaviour {
	
	public List<SpriteRoot> Faders;
	public UIPanelManager panelManager;
	
	private bool faded;
	private float lastTouch;
	public float TimeOut = 5.0f;
	public float FadeTime = 1.0f;
	
	// Use this for initialization
	void Start () {
		foreach(SpriteRoot sprite in this.Faders) {
			sprite.SetColor(new Color(1.0f,1.0f,1.0f,0.0f));
			sprite.gameObject.SetActiveRecursively(false);
		}
	}
	
	void Update () {
	}
	
	void TryFade() {
		if(!faded) {
			ToggleFade(true);
		}
		else {
			ToggleFade(false);
			if(panelManager != null && panelManager.CurrentPanel != null && string.Equals(panelManager.CurrentPanel.name, "OptionsPanel", System.StringComparison.CurrentCultureIgnoreCase)) {			
				panelManager.Dismiss(UIPanelManager.MENU_DIRECTION.Forwards);
			}
		}
	}
	
	void ToggleFade(bool val) {
		this.faded = val;
		foreach(SpriteRoot sprite in this.Faders) {
			Color c;
			if(faded) {
				c = new Color(1.0f,1.0f,1.0f,1.0f);
			}
			else {
				c = new Color(1.0f,1.0f,1.0f,0.0f);
			}
			if(faded) {
				sprite.gameObject.SetActiveRecursively(true);
			}
			// FinishedFade reads faded when each fade completes. If the fade is toggled again
			// while one is running, the latest value decides whether the sprite ends up active.
			FadeSprite.Do(sprite, EZAnimation.ANIM_MODE.To, c, new EZAnimation.Interpolator(EZAnimation.linear), this.FadeTime, 0.0f, null, FinishedFade);
		}
		if(faded) {
			this.lastTouch = Time.time;
		}
	}
	
	void FinishedFade(EZAnimation anim) {
		if(this != null && anim != null) {
			SpriteRoot spr = (SpriteRoot)anim.GetSubject();
			if(spr != null && spr.gameObject != null) {
				spr.gameObject.SetActiveRecursively(this.faded); 
			}
		}
	}
	
	void ReverseFade() {
		
	}
}
