/*
 * Wraps Time.timeScale with a pause/resume pair and a CanScale gate, raising the static
 * TimeScaleChangeEvent after each change it applies. PauseGame saves the current scale and sets it
 * to 0, and ResumeGame restores the saved scale. Repeating either call does nothing until the
 * other one runs.
 */
using System;
using UnityEngine;

public class TimeManager : MonoBehaviour
{
	public static event Action TimeScaleChangeEvent;
	
	private Boolean paused      = false;
	private Boolean canScale    = true;
	private Single  previousScale = 1.0f;
	
	public Boolean CanScale
	{
		get { return canScale; }
		set { canScale = value; }
	}
	
	private void Start()
	{
		
	}
	
	private void Update()
	{
		
	}
		
	public void PauseGame()
	{
		if (paused == false)
		{
			paused = true;
			
			// record the time we were coming from
			previousScale = Time.timeScale;
			
			// pause the game
			SelectTimeScale(0);
		}
	}
	
	public void ResumeGame()
	{
		if (paused == true)
		{
			paused = false;
			
			// switch to the previous timescale
			SelectTimeScale(previousScale);
		}
	}
	
	public Boolean SelectTimeScale(Single scale)
	{
		if (CanScale)
		{
			Time.timeScale = scale;
			if (TimeScaleChangeEvent != null)
			{
				TimeScaleChangeEvent();
			}
		}
		
		// Returns whether the scale was applied; when CanScale is false, neither the time scale
		// nor the event is touched.
		return CanScale;
	}
}
