// Stand-in for the Unity engine's Social API: achievement reports are recorded for the host to read.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public static class Social
	{
		public static List<(string id, double progress)> Reports { get; } = new List<(string, double)>();
		public static ILocalUser localUser { get; private set; } = new LocalUser();
		internal static void Reset() { Reports.Clear(); localUser = new LocalUser(); }
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Reports.Add((achievementID, progress));
			// The callback always gets true at once. Unity passes on the platform's actual result,
			// which can be false.
			callback?.Invoke(true);
		}

		class LocalUser : ILocalUser
		{
			public bool authenticated { get; private set; }
			public void Authenticate(Action<bool> callback) { authenticated = true; callback?.Invoke(true); }
		}
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}
}
