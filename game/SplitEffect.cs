/*
 * Shows a split visual. Split spawns two line objects, and optional circles, under this transform.
 * Each line rotates linearly by ±MaxSplitAngle over LineLife - 0.1 seconds. The first line's
 * completion callback flips direction and restarts both swings, so they sweep back and forth until
 * Stop or destruction cancels them. SplitAngle reports the current spread from that first line's
 * elapsed time.
 */
using UnityEngine;

[AddComponentMenu("Missiles/SplitEffect")]
public class SplitEffect : MonoBehaviour 
{
	public float LineLife = 1.0f;
	public float DefaultSplitAngle = 30;
	public float MaxSplitAngle = 90;
	
	/// <summary>
	/// The angle grows linearly from 0 to MaxSplitAngle over LineLife, based on the elapsed time
	/// of the first line's current swing, and falls back the same way on a return swing.
	/// </summary>
	public float SplitAngle {
		get {
			if(line1Anim == null)
			{
				return DefaultSplitAngle;
			}
			// Example: MaxSplitAngle 90 and LineLife 1 with 0.25 s elapsed give 22.5, or 67.5 on a
			// return swing. A swing lasts 0.9 s, so a forward swing ends at 81.
			float angle = MaxSplitAngle / LineLife * line1Anim.ElapsedTime;
			return reversed ? MaxSplitAngle - angle : angle;
		}
	}
	
	public Transform SplitCircles;
	public Transform SplitLine;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	/// <summary>
	/// True during a return swing; toggled by BounceAnim.
	/// </summary>
	bool reversed = false;
	public void Disable()
	{
		if(line1 != null)
		{
			GameObject.Destroy(line1.gameObject);
		}
		
		if(line2 != null)
		{
			GameObject.Destroy(line2.gameObject);
		}
		
		if(spawnedCircles != null)
		{
			GameObject.Destroy(spawnedCircles.gameObject);
		}
	}
	
	void OnDestroy()
	{
		line1 = null;
		if(line1Anim != null)
		{
			line1Anim._cancel();
			line1Anim = null;
		}
		line2 = null;
		if(line2Anim != null)
		{
			line2Anim._cancel();
			line2Anim = null;
		}
	}
	
	GameObject line1;
	AnimateRotation line1Anim;
	GameObject line2;
	AnimateRotation line2Anim;
	Transform spawnedCircles;
	
	private void SummonLines()
	{
		Debug.Log("INITIAL ANIM");
		
		Transform line1Transform = (Transform)Instantiate(SplitLine, transform.position, transform.rotation);
		// Only the first line has a completion callback, so it drives the alternation and the
		// second line follows.
		line1Anim = AnimateRotation.Do(line1Transform.gameObject, EZAnimation.ANIM_MODE.By, Vector3.zero, new Vector3(0, 0, MaxSplitAngle), EZAnimation.linear, LineLife - .1f, 0, null, BounceAnim);
		line1Transform.parent = this.transform;
		line1 = line1Transform.gameObject;
		
		Transform line2Transform = (Transform)Instantiate(SplitLine, transform.position, transform.rotation);
		line2Anim = AnimateRotation.Do(line2Transform.gameObject, EZAnimation.ANIM_MODE.By, Vector3.zero, new Vector3(0, 0, -MaxSplitAngle), EZAnimation.linear, LineLife - .1f, 0, null, null );
		line2Transform.parent = this.transform;
		line2 = line2Transform.gameObject;
	}
	
	public void BounceAnim(EZAnimation anim)
	{
		reversed = !reversed;
		
		// On a return swing the from and to angles are exchanged, sweeping each line back toward
		// 0.
		line1Anim = AnimateRotation.Do(line1, EZAnimation.ANIM_MODE.By, new Vector3(0, 0, reversed ? MaxSplitAngle : 0), new Vector3(0, 0, reversed ? 0 : MaxSplitAngle), EZAnimation.linear, LineLife - .1f, 0, null, BounceAnim);
		line2Anim = AnimateRotation.Do(line2, EZAnimation.ANIM_MODE.By, new Vector3(0, 0, reversed ? -MaxSplitAngle : 0), new Vector3(0, 0, reversed ? 0 : -MaxSplitAngle), EZAnimation.linear, LineLife - .1f, 0, null, null);
	}
	
	public void Split()
	{
		SummonLines();
		if(SplitCircles != null)
		{
			Transform circles = (Transform)Instantiate(SplitCircles, transform.position, transform.rotation);
			circles.parent = this.transform;
			spawnedCircles = circles;
		}
	}
	
	/// <summary>
	/// Cancels the animations but keeps the lines; SplitAngle then returns DefaultSplitAngle.
	/// </summary>
	public void Stop()
	{
		if(line1Anim != null)
		{
			line1Anim._cancel();
			line1Anim = null;
		}
		if(line2Anim != null)
		{
			line2Anim._cancel();
			line2Anim = null;
		}
	}
}
