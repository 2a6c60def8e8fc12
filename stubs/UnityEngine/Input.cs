// Stand-in for the Unity engine's Input, Touch, TouchPhase, KeyCode and DeviceOrientation: the host sets the state.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		internal static Touch[] touchList = new Touch[0];
		internal static Vector3 mouse;
		internal static bool mouseHeld, mouseWasHeld, mouseDown;
		internal static readonly HashSet<KeyCode> queued = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		internal static DeviceOrientation orientation = DeviceOrientation.Portrait;

		public static Touch[] touches => (Touch[])touchList.Clone();
		public static int touchCount => touchList.Length;
		public static Touch GetTouch(int index) => touchList[index];
		public static Vector3 mousePosition => mouse;
		public static bool GetKeyDown(KeyCode key) => down.Contains(key);
		public static bool GetKeyUp(KeyCode key) => up.Contains(key);
		public static bool anyKeyDown => down.Count > 0 || mouseDown;
		/// <summary>
		/// Every axis reads 0 in this stub, whatever keys or mouse are held, unlike Unity, which
		/// gives the named axis's current value.
		/// </summary>
		public static float GetAxis(string axisName) => 0f;
		/// <summary>
		/// Always 0 here too, where Unity gives the unsmoothed value of the named axis.
		/// </summary>
		public static float GetAxisRaw(string axisName) => 0f;
		public static DeviceOrientation deviceOrientation => orientation;

		// A pressed key is down for one frame and up the frame after.
		internal static void BeginFrame()
		{
			up.Clear(); up.UnionWith(down);
			down.Clear(); down.UnionWith(queued); queued.Clear();
			mouseDown = mouseHeld && !mouseWasHeld;
			mouseWasHeld = mouseHeld;
		}
		internal static void Reset()
		{
			touchList = new Touch[0]; mouse = Vector3.zero; mouseHeld = mouseWasHeld = mouseDown = false;
			queued.Clear(); down.Clear(); up.Clear(); orientation = DeviceOrientation.Portrait;
		}
	}

	public struct Touch
	{
		public Touch(int fingerId, Vector2 position, TouchPhase phase)
		{
			this.fingerId = fingerId; this.position = position; this.phase = phase;
			deltaPosition = Vector2.zero; deltaTime = 0f; tapCount = 1;
		}
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public enum DeviceOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, FaceUp = 5, FaceDown = 6 }

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Menu = 319
	}
}
