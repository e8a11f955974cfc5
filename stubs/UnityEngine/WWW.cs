// Stand-in for the engine's WWW (UnityEngine): a real HTTP GET on a background task. URLs of the game's web server
// (https://web.example/...) go to http://GAME_SERVER/... (the server stand-in). A coroutine that yields it resumes once
// the answer is in (the frame waits for it, since simulated frames take no real time).
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW
	{
		private const string GameServer = "https://web.example";
		private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };
		private readonly Task task;
		private volatile bool done;
		private byte[] data = new byte[0];
		private string failure;

		public WWW(string url)
		{
			string target = url;
			string server = Environment.GetEnvironmentVariable("GAME_SERVER");
			if (url != null && !string.IsNullOrEmpty(server) && url.StartsWith(GameServer, StringComparison.OrdinalIgnoreCase))
			{
				target = "http://" + server + url.Substring(GameServer.Length);
			}
			task = Task.Run(() => Fetch(target));
		}

		private async Task Fetch(string target)
		{
			try
			{
				using (HttpResponseMessage response = await client.GetAsync(target))
				{
					data = await response.Content.ReadAsByteArrayAsync();
					if (!response.IsSuccessStatusCode)
					{
						failure = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
				}
			}
			catch (Exception e)
			{
				failure = e.InnerException != null ? e.InnerException.Message : e.Message;
			}
			finally
			{
				done = true;
			}
		}

		internal bool WaitDone()
		{
			if (!done)
			{
				task.Wait(TimeSpan.FromSeconds(20));
			}
			return done;
		}

		public string error { get { return done ? failure : null; } }
		public byte[] bytes { get { return done ? data : new byte[0]; } }
		public string text { get { return done ? Encoding.UTF8.GetString(data) : ""; } }

		// A picture of the downloaded PNG's size (an 8x8 one when the data is no PNG).
		public Texture2D texture
		{
			get
			{
				Texture2D picture = new Texture2D(8, 8);
				picture.LoadImage(bytes);
				return picture;
			}
		}
	}
}
