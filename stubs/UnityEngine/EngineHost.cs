// Stand-in for the Unity player's host side: scenes, prefabs, frames and input, driven by the example and the tests.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class EngineHost
	{
		// Destroys every object and prefab at once, forgets scenes; time 0, timeScale 1, input cleared, screen 480x800 portrait.
		public static void Reset()
		{
			Engine.Reset();
			Physics.Reset();
			Input.Reset();
			Time.time = Time.deltaTime = Time.realtimeSinceStartup = 0; Time.frameCount = 0; Time.timeScale = 1;
			Screen.w = 480; Screen.h = 800; Screen.orientation = ScreenOrientation.Portrait;
			Application.loadedLevelIndex = -1; Application.loadedLevelNameValue = ""; Application.quitRequested = false;
			Network.peerType = NetworkPeerType.Disconnected;
			AudioListener.volume = 1;
			OpenedUrls.Clear();
			Social.Reset();
		}

		public static string PersistentDataPath { get; set; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "persistent");
		public static List<string> OpenedUrls { get; } = new List<string>();
		// True once the game has called Application.Quit: the host should stop.
		public static bool QuitRequested => Application.quitRequested;

		// Build index = registration order.
		public static void RegisterScene(string name, Action build) => Engine.scenes.Add((name, build));

		// An asset, not in the scene: no messages, not found by Find/FindObjectOfType, kept across loads.
		public static GameObject NewPrefab(string name) => new GameObject(name) { isPrefab = true };

		// One frame: pending level loads, Start, Update, coroutines, invokes, LateUpdate, trigger and collision messages, end-of-frame destroys.
		public static void Frame(float deltaTime = 1f / 60f) => Engine.Frame(deltaTime);
		public static void Run(float seconds)
		{
			for (int i = 0, n = (int)Math.Round(seconds * 60f); i < n; i++) Engine.Frame(1f / 60f);
		}

		public static void SetTouches(params Touch[] touches) => Input.touchList = (Touch[])touches.Clone();
		public static void SetMouse(Vector3 position, bool buttonDown) { Input.mouse = position; Input.mouseHeld = buttonDown; }
		public static void PressKey(KeyCode key) => Input.queued.Add(key);
		public static void SetScreen(int width, int height) { Screen.w = width; Screen.h = height; }
		public static void SetDeviceOrientation(DeviceOrientation orientation) => Input.orientation = orientation;

		// The player leaves the app (true) or comes back (false): OnApplicationPause and OnApplicationFocus to every object.
		public static void Pause(bool paused)
		{
			Engine.SendToAll("OnApplicationPause", paused);
			Engine.SendToAll("OnApplicationFocus", !paused);
		}

		// A second player joins: a server hears OnPlayerConnected, a client OnConnectedToServer. A peer not yet connected acts as
		// the server, or as the client (joining another's game) when asClient.
		public static void ConnectPlayer(bool asClient = false)
		{
			if (asClient && Network.peerType == NetworkPeerType.Disconnected) Network.peerType = NetworkPeerType.Client;
			if (Network.peerType == NetworkPeerType.Client) Engine.SendToAll("OnConnectedToServer");
			else
			{
				Network.peerType = NetworkPeerType.Server;
				Engine.SendToAll("OnPlayerConnected", new NetworkPlayer(1));
			}
		}
	}
}
