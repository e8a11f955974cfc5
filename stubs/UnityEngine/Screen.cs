// Stand-in for the engine's Screen (UnityEngine): a 1280x720 landscape phone screen (the host may set another size).
namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;
		public static int sleepTimeout { get; set; } = -2;

		internal static void Reset()
		{
			width = 1280;
			height = 720;
			sleepTimeout = -2;
		}
	}
}
