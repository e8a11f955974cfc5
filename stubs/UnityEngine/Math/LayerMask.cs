// Stand-in for the engine's LayerMask (UnityEngine): layer numbers by name. The engine's built-in layers keep their
// numbers; the project's own layers (the editor's layer list) get 8, 9, ... in the order they are first asked for.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct LayerMask
	{
		static readonly List<string> layers = new List<string>
		{
			"Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null
		};

		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName))
			{
				return -1;
			}
			int index = layers.IndexOf(layerName);
			if (index < 0 && layers.Count < 32)
			{
				layers.Add(layerName);
				index = layers.Count - 1;
			}
			return index;
		}
	}
}
