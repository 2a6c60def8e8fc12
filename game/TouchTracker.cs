/*
 * One finger on the screen, from the touch it went down with (FirstTouch) to its latest
 * (LastTouch), and how long it has been held in game time (totalTime). TouchManager keeps it up
 * to date until the finger lifts; after that it keeps its last values.
 */
using UnityEngine;

public class TouchTracker
{
	public int fingerId;
	public Touch FirstTouch;
	public Touch LastTouch;
	public float totalTime = 0.0f;
	
	public TouchTracker(Touch touch)
	{
		fingerId = touch.fingerId;
		FirstTouch = touch;
		LastTouch = touch;
	}
	
	public void Update(Touch touch)
	{
		LastTouch = touch;
		totalTime += Time.deltaTime;
	}
	
	public bool Ended
	{
		get { return LastTouch.phase == TouchPhase.Ended || LastTouch.phase == TouchPhase.Canceled; }
	}
}
