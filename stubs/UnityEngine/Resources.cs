// Stand-in for the engine's Resources and TextAsset (UnityEngine): Load gives what the host registered under the path,
// else a text asset read from the `Resources` folder next to the program (path + .txt/.json/.csv/.xml/.bytes...).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Resources
	{
		internal static readonly Dictionary<string, Object> registry = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
		private static readonly Dictionary<string, TextAsset> texts = new Dictionary<string, TextAsset>(StringComparer.OrdinalIgnoreCase);
		private static readonly string[] textExtensions = { ".txt", ".json", ".csv", ".xml", ".bytes", ".html", ".htm", ".yaml" };

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object
		{
			return (T)Load(path, typeof(T));
		}

		private static Object Load(string path, Type type)
		{
			Object found;
			if (registry.TryGetValue(path, out found) && found && type.IsInstanceOfType(found))
			{
				return found;
			}
			// In this stub only text assets come from disk; Unity's Resources.Load also loads
			// prefabs, textures and other assets, which here come only from the registry.
			if (!type.IsAssignableFrom(typeof(TextAsset)))
			{
				return null;
			}
			TextAsset text;
			if (texts.TryGetValue(path, out text))
			{
				return text;
			}
			foreach (string extension in textExtensions)
			{
				string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + extension);
				if (File.Exists(file))
				{
					text = new TextAsset(File.ReadAllBytes(file));
					text.name = Path.GetFileName(path);
					text.isAsset = true;
					texts[path] = text;
					return text;
				}
			}
			return null;
		}

		internal static void Reset()
		{
			registry.Clear();
			texts.Clear();
		}
	}

	public class TextAsset : Object
	{
		private readonly byte[] data;

		internal TextAsset(byte[] data)
		{
			this.data = data;
		}

		public string text
		{
			get
			{
				bool bom = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF;
				return bom ? Encoding.UTF8.GetString(data, 3, data.Length - 3) : Encoding.UTF8.GetString(data);
			}
		}
	}
}
