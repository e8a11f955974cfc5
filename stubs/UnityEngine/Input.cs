// Stand-in for the engine's Input (UnityEngine): keys, touches, mouse position and tilt, all set by the host between
// frames. A key's "down" lasts one frame; a touch's movement (deltaPosition) lasts one frame, after which the
// finger stays (Stationary) until the host sets other touches; Ended/Canceled touches go after one frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		Escape = 27
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public struct Touch
	{
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
		private static readonly List<Touch> touchList = new List<Touch>();

		public static Vector3 mousePosition { get; set; }
		public static Vector3 acceleration { get; set; }

		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }

		public static int touchCount { get { return touchList.Count; } }

		public static Touch GetTouch(int index)
		{
			return touchList[index];
		}

		// The host presses (true) or releases (false) a key.
		public static void SetKey(KeyCode key, bool pressed)
		{
			if (pressed && held.Add(key))
			{
				down.Add(key);
			}
			else if (!pressed)
			{
				held.Remove(key);
			}
		}

		// The host puts fingers on the screen (none: all lifted).
		public static void SetTouches(params Touch[] touches)
		{
			touchList.Clear();
			touchList.AddRange(touches);
		}

		internal static void EndFrame()
		{
			down.Clear();
			touchList.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
			for (int i = 0; i < touchList.Count; i++)
			{
				Touch t = touchList[i];
				t.phase = TouchPhase.Stationary;
				t.deltaPosition = Vector2.zero;
				touchList[i] = t;
			}
		}

		internal static void Reset()
		{
			held.Clear();
			down.Clear();
			touchList.Clear();
			mousePosition = Vector3.zero;
			acceleration = Vector3.zero;
		}
	}
}
