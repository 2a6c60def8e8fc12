using UnityEngine;

/// <summary>
/// The amount a base cost or earned, shown over it: "-100" in CostColour or "+50" in GainColour,
/// rising by Rise and fading out over ShowTime, then put away. A new amount replaces the last.
/// </summary>
[RequireComponent(typeof(SpriteText))]
public class BuildCostText : MonoBehaviour
{
	public Vector3 Offset = new Vector3(0.0f, 5.0f, -1.0f);
	public Vector3 Rise = new Vector3(0.0f, 15.0f, 0.0f);
	public float ShowTime = 1.0f;
	public Color GainColour = Color.green;
	public Color CostColour = Color.red;
	
	private SpriteText text;
	private EZAnimation mover;
	private EZAnimation fader;
	
	public void ShowCostEffect(Transform b, int value)
	{
		if(text == null)
			text = GetComponent<SpriteText>();
		if(mover != null)
			mover.Stop();
		if(fader != null)
			fader.Stop();
		
		gameObject.SetActiveRecursively(true);
		transform.position = b.position + Offset;
		text.Text = (value > 0 ? "+" : "") + value;
		
		Color colour = (value < 0) ? CostColour : GainColour;
		Color clear = colour;
		clear.a = 0.0f;
		mover = AnimatePosition.Do(gameObject, EZAnimation.ANIM_MODE.By, Rise, EZAnimation.linear, ShowTime, 0.0f, null, null);
		fader = FadeText.Do(text, EZAnimation.ANIM_MODE.FromTo, colour, clear, EZAnimation.linear, ShowTime, 0.0f, null, Finished);
	}
	
	void Finished(EZAnimation anim)
	{
		mover = null;
		fader = null;
		gameObject.SetActiveRecursively(false);
	}
}
