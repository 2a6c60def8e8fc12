/*
 * Big two-line notice for mission progress, such as "WAVE" over "3": it pops in from a larger
 * scale and hides itself after DisplayTime.
 */
using UnityEngine;

public class MissionUpdate : MonoBehaviour
{
	public SpriteText TopText;
	public SpriteText BottomText;
	public float DisplayTime = 2.0f;
	public float PopTime = 0.5f;
	
	void Start()
	{
		TopText.Hide(true);
		BottomText.Hide(true);
	}
	
	public void TriggerText(string top, string bottom)
	{
		TopText.Text = top;
		BottomText.Text = bottom;
		TopText.Hide(false);
		BottomText.Hide(false);
		AnimateScale.Do(gameObject, EZAnimation.ANIM_MODE.From, new Vector3(3.0f, 3.0f, 3.0f), new Vector3(1.0f, 1.0f, 1.0f), EZAnimation.linear, PopTime, 0, null, null);
		
		// A new notice restarts the display time.
		CancelInvoke("HideText");
		Invoke("HideText", DisplayTime);
	}
	
	private void HideText()
	{
		TopText.Hide(true);
		BottomText.Hide(true);
	}
}
