// Stand-in for the anti-cheat plugin's saved preferences (CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs): ints,
// floats, bools, strings and int lists kept as JSON in a file under Application.persistentDataPath, read on first use
// (and again when the path changes) and written on every change.
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	public static class ObscuredPrefs
	{
		public const string FileName = "prefs.json";

		private static JObject values;
		private static string loadedPath;

		// The file the prefs live in.
		public static string FilePath
		{
			get
			{
				return Path.Combine(Application.persistentDataPath, FileName);
			}
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			JToken token = get(key);
			if (token != null && token.Type == JTokenType.Integer)
			{
				return token.Value<int>();
			}
			return defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			set(key, new JValue(value));
		}

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			JToken token = get(key);
			if (token != null && (token.Type == JTokenType.Float || token.Type == JTokenType.Integer))
			{
				return token.Value<float>();
			}
			return defaultValue;
		}

		public static void SetFloat(string key, float value)
		{
			set(key, new JValue(value));
		}

		public static bool GetBool(string key, bool defaultValue = false)
		{
			JToken token = get(key);
			if (token != null && token.Type == JTokenType.Boolean)
			{
				return token.Value<bool>();
			}
			return defaultValue;
		}

		public static void SetBool(string key, bool value)
		{
			set(key, new JValue(value));
		}

		public static string GetString(string key, string defaultValue = "")
		{
			JToken token = get(key);
			if (token != null && token.Type == JTokenType.String)
			{
				return token.Value<string>();
			}
			return defaultValue;
		}

		public static void SetString(string key, string value)
		{
			set(key, value == null ? JValue.CreateNull() : new JValue(value));
		}

		// A fresh copy of the list stored under key (an empty one when there is none).
		public static T GetList<T>(string key) where T : class, new()
		{
			JToken token = get(key);
			if (token != null && token.Type == JTokenType.Array)
			{
				return token.ToObject<T>();
			}
			return new T();
		}

		// Appends item to the int list stored under key (starting one when there is none).
		public static void AddListItem(string key, int item)
		{
			JToken token = get(key);
			JArray list = token != null && token.Type == JTokenType.Array ? (JArray)token.DeepClone() : new JArray();
			list.Add(item);
			set(key, list);
		}

		public static void DeleteKey(string key)
		{
			JObject store = load();
			if (store.Remove(key))
			{
				save();
			}
		}

		public static void DeleteAll()
		{
			load().RemoveAll();
			save();
		}

		private static JToken get(string key)
		{
			JToken token;
			if (key != null && load().TryGetValue(key, out token))
			{
				return token;
			}
			return null;
		}

		private static void set(string key, JToken value)
		{
			load()[key] = value;
			save();
		}

		// The values in memory, read from the file when not read yet or when persistentDataPath now points elsewhere.
		private static JObject load()
		{
			string path = FilePath;
			if (values != null && path == loadedPath)
			{
				return values;
			}
			loadedPath = path;
			values = File.Exists(path) ? JObject.Parse(File.ReadAllText(path)) : new JObject();
			return values;
		}

		private static void save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(loadedPath));
			File.WriteAllText(loadedPath, values.ToString(Formatting.Indented));
		}

		// Forgets the values in memory; the next use reads the file again.
		internal static void Reset()
		{
			values = null;
			loadedPath = null;
		}
	}
}
