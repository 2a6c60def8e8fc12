// Stand-in for the Unity engine's Application, Time, Debug, Screen and AsyncOperation.
using System;

namespace UnityEngine
{
	public static class Application
	{
		internal static int loadedLevelIndex = -1;
		internal static string loadedLevelNameValue = "";
		internal static bool quitRequested;

		public static string persistentDataPath => EngineHost.PersistentDataPath;
		public static string loadedLevelName => loadedLevelNameValue;
		public static int loadedLevel => loadedLevelIndex;
		public static bool isLoadingLevel => Engine.loads.Count > 0 || Engine.loading;
		public static int targetFrameRate { get; set; } = -1;

		static int IndexOf(string name)
		{
			int i = Engine.scenes.FindIndex(s => s.name == name);
			if (i < 0) Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
			return i;
		}
		static AsyncOperation Queue(int index, bool additive)
		{
			var op = new AsyncOperation();
			if (index < 0 || index >= Engine.scenes.Count) { op.isDone = true; return op; }
			Engine.loads.Add((index, additive, op));
			return op;
		}
		// The load happens at the start of the next frame.
		public static void LoadLevel(string name) => Queue(IndexOf(name), false);
		public static void LoadLevel(int index) => Queue(index, false);
		public static void LoadLevelAdditive(string name) => Queue(IndexOf(name), true);
		public static void LoadLevelAdditive(int index) => Queue(index, true);
		public static AsyncOperation LoadLevelAsync(string name) => Queue(IndexOf(name), false);
		public static AsyncOperation LoadLevelAsync(int index) => Queue(index, false);

		/// <summary>
		/// Nothing is opened: the address is only recorded in EngineHost.OpenedUrls and printed,
		/// whereas Unity hands it to the system browser or handler.
		/// </summary>
		public static void OpenURL(string url) { EngineHost.OpenedUrls.Add(url); Console.WriteLine("opened " + url); }
		// Sends OnApplicationQuit to every object; the host ends the program when it sees EngineHost.QuitRequested.
		public static void Quit()
		{
			if (quitRequested) return;
			quitRequested = true;
			Engine.SendToAll("OnApplicationQuit");
		}
	}

	public sealed class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		/// <summary>
		/// Only 0 or 1 here, since a load completes in one step; Unity also reports values in
		/// between while a load runs.
		/// </summary>
		public float progress => isDone ? 1f : 0f;
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static int frameCount { get; internal set; }
		public static float timeScale { get; set; } = 1f;
	}

	public static class Debug
	{
		/// <summary>
		/// Always false in this stub; Unity reports true in the editor and in development builds.
		/// </summary>
		public static bool isDebugBuild => false;
		public static void Log(object message) => Console.WriteLine(message);
		public static void Log(object message, Object context) => Console.WriteLine(message);
		public static void LogWarning(object message) => Console.WriteLine(message);
		public static void LogWarning(object message, Object context) => Console.WriteLine(message);
		public static void LogError(object message) => Console.WriteLine(message);
		public static void LogError(object message, Object context) => Console.WriteLine(message);
		public static void LogException(Exception e) => Console.WriteLine(e);
	}

	public static class Screen
	{
		internal static int w = 480, h = 800;
		public static int width => w;
		public static int height => h;
		public static float dpi => 0f;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
	}

	public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }
}
