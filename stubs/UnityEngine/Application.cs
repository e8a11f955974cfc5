// Stand-in for the engine's Application (UnityEngine): level loading (at the end of the frame, from the scenes the
// host registered), the data folder (GAME_DATA_PATH, default ./data), and OpenURL/Quit, which are recorded and printed.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		// What the game asked the device to open, and whether it asked to quit (for the host and tests).
		public static readonly List<string> OpenedURLs = new List<string>();
		public static bool QuitRequested { get; private set; }

		public static int loadedLevel { get; internal set; }
		public static int targetFrameRate { get; set; } = -1;

		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
				path = Path.GetFullPath(string.IsNullOrEmpty(path) ? Path.Combine(Directory.GetCurrentDirectory(), "data") : path);
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static void LoadLevel(string name)
		{
			int index = Engine.scenes.FindIndex(scene => scene.Key == name);
			if (index < 0)
			{
				Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			Engine.pendingLevel = index;
		}

		public static void LoadLevel(int index)
		{
			if (index < 0 || index >= Engine.scenes.Count)
			{
				Debug.LogError("Level " + index + " couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			Engine.pendingLevel = index;
		}

		public static void OpenURL(string url)
		{
			OpenedURLs.Add(url);
			Console.WriteLine("[device] open " + url);
		}

		public static void Quit()
		{
			QuitRequested = true;
			Console.WriteLine("[device] quit");
		}

		internal static void Reset()
		{
			OpenedURLs.Clear();
			QuitRequested = false;
			loadedLevel = 0;
			targetFrameRate = -1;
		}
	}
}
