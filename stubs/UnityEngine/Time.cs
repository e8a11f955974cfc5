// Stand-in for the engine's Time (UnityEngine): simulated time, advanced by EngineHost.Frame; `time` and `deltaTime`
// are scaled by `timeScale`, `realtimeSinceStartup` and `unscaledDeltaTime` are not.
namespace UnityEngine
{
	public static class Time
	{
		internal static double timeExact;
		internal static double realtimeExact;

		public static float time { get { return (float)timeExact; } }
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float realtimeSinceStartup { get { return (float)realtimeExact; } }
		public static int frameCount { get; private set; }
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;

		internal static void Advance(float dt)
		{
			frameCount++;
			unscaledDeltaTime = dt;
			deltaTime = dt * timeScale;
			timeExact += deltaTime;
			realtimeExact += dt;
		}

		internal static void Reset()
		{
			timeExact = realtimeExact = 0d;
			deltaTime = unscaledDeltaTime = 0f;
			frameCount = 0;
			timeScale = 1f;
			fixedDeltaTime = 0.02f;
		}
	}
}
