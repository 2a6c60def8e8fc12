/*
 * Ticker tape along the screen: messages queue up and scroll one at a time from StartX to EndX.
 * It scrolls in real time, so it keeps moving while a tutorial has the game paused. A message is
 * Complete once it has scrolled past or was removed; until then its text can still be changed.
 */
using UnityEngine;
using System.Collections.Generic;

public class Ticker : MonoBehaviour
{
	public class SpeedMessagePair
	{
		public string Message;
		public float Speed;
		public bool Complete = false;
		
		public SpeedMessagePair(string message, float speed)
		{
			Message = message;
			Speed = speed;
		}
	}
	
	public SpriteText TickerText;
	public float StartX = 10.0f;
	public float EndX = -10.0f;
	/// <summary>
	/// Width of one letter, so a message is done only when its last letter has passed EndX.
	/// </summary>
	public float CharWidth = 0.5f;
	/// <summary>
	/// Distance moved per second at a speed of 1.
	/// </summary>
	public float ScrollSpeed = 5.0f;
	
	private List<SpeedMessagePair> messages = new List<SpeedMessagePair>();
	private SpeedMessagePair current = null;
	private float lastTime;
	
	void Start()
	{
		TickerText.Text = string.Empty;
		lastTime = Time.realtimeSinceStartup;
	}
	
	void Update()
	{
		float delta = Time.realtimeSinceStartup - lastTime;
		lastTime = Time.realtimeSinceStartup;
		
		if (current == null)
		{
			if (messages.Count == 0)
				return;
			
			current = messages[0];
			messages.RemoveAt(0);
			TickerText.Text = current.Message;
			SetX(StartX);
			return;
		}
		
		float x = TickerText.transform.localPosition.x - ScrollSpeed * current.Speed * delta;
		SetX(x);
		if (x + current.Message.Length * CharWidth < EndX)
		{
			RemoveMessage();
		}
	}
	
	private void SetX(float x)
	{
		Vector3 pos = TickerText.transform.localPosition;
		pos.x = x;
		TickerText.transform.localPosition = pos;
	}
	
	public SpeedMessagePair ShowMessage(string message, float speed)
	{
		SpeedMessagePair pair = new SpeedMessagePair(message, speed);
		messages.Add(pair);
		return pair;
	}
	
	/// <summary>
	/// Shows the pair's new text if it is scrolling now; a queued pair shows it when its turn comes.
	/// </summary>
	public void UpdateMessage(SpeedMessagePair pair)
	{
		if (pair == current)
			TickerText.Text = pair.Message;
	}
	
	/// <summary>
	/// Ends the message scrolling now; the next queued one follows.
	/// </summary>
	public void RemoveMessage()
	{
		if (current != null)
		{
			current.Complete = true;
			current = null;
		}
		TickerText.Text = string.Empty;
	}
	
	public void RemoveAllMessages()
	{
		foreach (SpeedMessagePair pair in messages)
		{
			pair.Complete = true;
		}
		messages.Clear();
		RemoveMessage();
	}
}
