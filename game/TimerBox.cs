/*
 * Box showing a mm:ss clock in game time: either a countdown for a time limit or a counter of the
 * time survived. It stops at zero, or when Stop or Zero is called. A counter that is already running
 * goes on counting when it is started again (a skipped survival wave restarts the rounds).
 */
using UnityEngine;

public class TimerBox : MonoBehaviour
{
	public SpriteText TimeText;
	
	private bool usingCounter = false;
	private bool running = false;
	private float elapsed;
	private int limit;
	
	public bool UsingCounter
	{
		get { return usingCounter; }
	}
	
	/// <summary>
	/// Whole seconds counted so far.
	/// </summary>
	public int GetCounter
	{
		get { return (int)elapsed; }
	}
	
	public void StartTimer(int seconds)
	{
		usingCounter = false;
		limit = seconds;
		elapsed = 0;
		running = true;
		ShowTime(seconds);
	}
	
	public void StartCounter()
	{
		if (usingCounter && running)
			return;
		usingCounter = true;
		elapsed = 0;
		running = true;
		ShowTime(0);
	}
	
	public void Stop()
	{
		running = false;
	}
	
	/// <summary>
	/// The time limit ran out: the countdown stops showing 00:00.
	/// </summary>
	public void Zero()
	{
		running = false;
		ShowTime(0);
	}
	
	void Update()
	{
		if (!running)
			return;
		
		elapsed += Time.deltaTime;
		if (usingCounter)
		{
			ShowTime((int)elapsed);
		}
		else
		{
			// Rounding up keeps 00:00 from showing while time still remains.
			int remaining = Mathf.CeilToInt(limit - elapsed);
			if (remaining <= 0)
				Zero();
			else
				ShowTime(remaining);
		}
	}
	
	// The text changes once a second, not every frame.
	private int shown = -1;
	
	private void ShowTime(int seconds)
	{
		if (seconds == shown)
			return;
		shown = seconds;
		TimeText.Text = string.Format("{0:00}:{1:00}", seconds / 60, seconds % 60);
	}
}
