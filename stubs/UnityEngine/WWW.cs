// Stand-in for the Unity engine's WWW: a real HTTP GET that a coroutine can wait on.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		readonly Task<byte[]> task;
		string failure;

		public WWW(string url)
		{
			task = Fetch(url);
		}
		async Task<byte[]> Fetch(string address)
		{
			try
			{
				using var response = await client.GetAsync(address).ConfigureAwait(false);
				byte[] body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
				if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
				return body;
			}
			catch (Exception e) { failure = e.Message; return new byte[0]; }
		}

		public bool isDone => task.IsCompleted;
		/// <summary>
		/// Progress here is only 0 or 1. Unity's WWW reports the fraction downloaded so far.
		/// </summary>
		public float progress => isDone ? 1f : 0f;
		public string error => isDone ? failure : null;
		public string text => isDone ? System.Text.Encoding.UTF8.GetString(task.Result) : "";
	}
}
