// Stand-in for the engine's TouchScreenKeyboard (UnityEngine): Open shows the phone's keyboard (a line for the player);
// the host types the text with HostType, which finishes the keyboard (done).
using System;

namespace UnityEngine
{
	public class TouchScreenKeyboard
	{
		private static TouchScreenKeyboard current;

		public string text { get; set; }
		public bool active { get; set; }
		public bool done { get; private set; }

		public static TouchScreenKeyboard Open(string text)
		{
			current = new TouchScreenKeyboard();
			current.text = text;
			current.active = true;
			Console.WriteLine("[keyboard] open: " + text);
			return current;
		}

		// The player types the text and presses done on the open keyboard; false when none is open.
		public static bool HostType(string text)
		{
			if (current == null || !current.active)
			{
				return false;
			}
			current.text = text;
			current.done = true;
			current.active = false;
			current = null;
			return true;
		}

		internal static void Reset()
		{
			current = null;
		}
	}
}
