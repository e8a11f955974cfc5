// Stand-in for the engine's ad service (UnityEngine.Advertisements): supported, ready once initialized; Show plays the
// video ad to its end at once, prints one line for the player and reports Finished to the result callback.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult
	{
		Failed,
		Finished
	}

	public class ShowOptions
	{
		public bool pause { get; set; }
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		[Flags]
		public enum DebugLevel
		{
			NONE = 0,
			ERROR = 1,
			WARNING = 2,
			INFO = 4
		}
		public static bool isSupported { get { return true; } }
		public static bool isInitialized { get; private set; }
		public static bool allowPrecache { get; set; } = true;
		public static DebugLevel debugLevel { get; set; } = DebugLevel.ERROR | DebugLevel.WARNING | DebugLevel.INFO;
		// How many ads were shown (for tests).
		public static int shownCount { get; private set; }
		public static void Initialize(string appId, bool testMode)
		{
			isInitialized = true;
		}
		public static bool isReady()
		{
			return isInitialized;
		}
		public static void Show(string zoneId, ShowOptions options)
		{
			if (!isReady())
			{
				if (options != null && options.resultCallback != null)
					options.resultCallback(ShowResult.Failed);
				return;
			}
			shownCount++;
			Console.WriteLine("[ads] video ad shown" + (zoneId != null ? " (zone " + zoneId + ")" : "") + " and watched to the end");
			if (options != null && options.resultCallback != null)
				options.resultCallback(ShowResult.Finished);
		}
		internal static void Reset()
		{
			isInitialized = false;
			allowPrecache = true;
			debugLevel = DebugLevel.ERROR | DebugLevel.WARNING | DebugLevel.INFO;
			shownCount = 0;
		}
	}
}
