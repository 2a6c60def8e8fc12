/*
 * Turns the screen's touches into TouchTrackers, one per finger, held in trackers while the
 * finger is down. BeganTouchEvent is raised when a finger goes down and EndedTouchEvent when it
 * lifts (or is cancelled, or is no longer reported). While Disabled no new finger is tracked;
 * fingers already down are followed to their end.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TouchManager : MonoBehaviour
{
	private const float LONG_TOUCH_VARIATION = 30f;
	
	/// <summary>
	/// How far in pixels a finger may move and still count as a tap or a long press, scaled for
	/// the screen's pixel density.
	/// </summary>
	public static float longTouchVariation = LONG_TOUCH_VARIATION;
	
	public bool Disabled = false;
	public List<TouchTracker> trackers = new List<TouchTracker>();
	
	public event Action<TouchTracker> BeganTouchEvent;
	public event Action<TouchTracker> EndedTouchEvent;
	
	private static TouchManager instance;
	
	/// <summary>
	/// The scene's TouchManager; one is made on first use when the scene holds none.
	/// </summary>
	public static TouchManager Instance
	{
		get
		{
			if(instance == null)
				instance = (TouchManager)FindObjectOfType(typeof(TouchManager));
			if(instance == null)
				instance = new GameObject("TouchManager").AddComponent<TouchManager>();
			return instance;
		}
	}
	
	void Awake()
	{
		instance = this;
		longTouchVariation = LONG_TOUCH_VARIATION * Util.PixelScaleRatio;
	}
	
	void Update()
	{
		for(int i = 0; i < Input.touchCount; i++)
		{
			Touch touch = Input.GetTouch(i);
			TouchTracker tracker = Find(touch.fingerId);
			if(tracker != null)
			{
				tracker.Update(touch);
			}
			else if(!Disabled && touch.phase == TouchPhase.Began)
			{
				tracker = new TouchTracker(touch);
				trackers.Add(tracker);
				if(BeganTouchEvent != null)
					BeganTouchEvent(tracker);
			}
		}
		
		for(int i = trackers.Count - 1; i >= 0; i--)
		{
			TouchTracker tracker = trackers[i];
			if(tracker.Ended || !Held(tracker.fingerId))
			{
				trackers.RemoveAt(i);
				if(EndedTouchEvent != null)
					EndedTouchEvent(tracker);
			}
		}
	}
	
	TouchTracker Find(int fingerId)
	{
		foreach(TouchTracker t in trackers)
		{
			if(t.fingerId == fingerId)
				return t;
		}
		return null;
	}
	
	static bool Held(int fingerId)
	{
		for(int i = 0; i < Input.touchCount; i++)
		{
			if(Input.GetTouch(i).fingerId == fingerId)
				return true;
		}
		return false;
	}
}
