/*
 * Fades the menu logo in and shows the play button. When returning from a completed level, the
 * fade is instant and the mission select opens one frame later.
 */
using UnityEngine;
using System.Collections;

public class MainPanel : MonoBehaviour {
	public PackedSprite Logo;
	public GameObject PlayButton;
	private Menu menu;

	// Use this for initialization
	IEnumerator Start () {
		menu = (Menu)FindObjectOfType(typeof(Menu));
		if(CoreGame.Instance.LevelManager.ReturnFromComplete) {
			Logo.SetColor(new Color(1, 1, 1, 0));
			Logo.gameObject.active = true;
			FadeSprite.Do(Logo, EZAnimation.ANIM_MODE.To, new Color(1, 1, 1, 1), EZAnimation.linear, 0, 0, null, null);
			this.PlayButton.SetActiveRecursively(true);

			// Mission runs only after this frame has ended.
			yield return new WaitForEndOfFrame();
			menu.Mission();
		}
		else {
			Logo.SetColor(new Color(1, 1, 1, 0));
			Logo.gameObject.active = true;
			FadeSprite.Do(Logo, EZAnimation.ANIM_MODE.To, new Color(1, 1, 1, 1), EZAnimation.linear, 1, 0, null, null);
			this.PlayButton.SetActiveRecursively(true);
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void HideLogo(EZAnimation anim) {
		// Has the shape of an EZAnimation completion callback, and fades the logo out over 2
		// seconds after a 1-second delay.
		FadeSprite.Do(Logo, EZAnimation.ANIM_MODE.To, new Color(1, 1, 1, 0), EZAnimation.linear, 2, 1, null, null);
	}

	public void PanelBegin() {
		menu.SetScreenColourFadeOut(1.0f);
	}
}
