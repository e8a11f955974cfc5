// Stand-in for the I2 Localization plugin's manager (I2.Loc.LocalizationManager): the game's texts per language,
// read from the language source the game ships (Resources/languages.json next to the program); the chosen language
// is kept in the device's data folder, so it lasts across runs.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;

namespace I2.Loc
{
	public static class LocalizationManager
	{
		public const string SourceFile = "languages.json";

		// Language name -> (term -> text), in the order of the source file.
		private static List<string> languageNames;
		private static Dictionary<string, Dictionary<string, string>> languages;
		private static string currentLanguage;
		// The data folder's file the chosen language was last read from.
		private static string savedLanguagePath;

		// The language texts are given in; starts as the saved choice, else the first language of the source. Only a language the source
		// has can be set (a name with a region, e.g. "English (United States)", selects its language); another
		// name is ignored.
		public static string CurrentLanguage
		{
			get
			{
				load();
				return currentLanguage;
			}
			set
			{
				load();
				string language = find(value, true);
				if (language == null)
				{
					UnityEngine.Debug.Log("LocalizationManager: no language " + value + "; staying with " + currentLanguage);
					return;
				}
				currentLanguage = language;
				File.WriteAllText(savedLanguagePath, language);
			}
		}

		// The term's text in the current language, or null when the source has no such term.
		public static string GetTermTranslation(string term)
		{
			load();
			string text;
			if (term != null && languages[currentLanguage].TryGetValue(term, out text))
			{
				return text;
			}
			UnityEngine.Debug.Log("LocalizationManager: no term " + term + " in " + currentLanguage);
			return null;
		}

		// Whether the source has the language; with allowRegion, "Turkish (Turkey)" counts as Turkish.
		public static bool HasLanguage(string language, bool allowRegion = true)
		{
			load();
			return find(language, allowRegion) != null;
		}

		// The source's languages, as a new list each call.
		public static List<string> GetAllLanguages()
		{
			load();
			return new List<string>(languageNames);
		}

		private static string find(string language, bool allowRegion)
		{
			if (string.IsNullOrEmpty(language))
			{
				return null;
			}
			foreach (string name in languageNames)
			{
				if (string.Equals(name, language, StringComparison.OrdinalIgnoreCase))
				{
					return name;
				}
			}
			int region = language.IndexOf(" (", StringComparison.Ordinal);
			if (allowRegion && region > 0)
			{
				return find(language.Substring(0, region), false);
			}
			return null;
		}

		private static void load()
		{
			if (languages == null)
			{
				loadSource();
			}
			string saved = Path.Combine(UnityEngine.Application.persistentDataPath, "language");
			if (saved != savedLanguagePath)
			{
				savedLanguagePath = saved;
				currentLanguage = (File.Exists(saved) ? find(File.ReadAllText(saved).Trim(), true) : null) ?? languageNames[0];
			}
		}

		private static void loadSource()
		{
			string path = Path.Combine(AppContext.BaseDirectory, "Resources", SourceFile);
			if (!File.Exists(path))
			{
				throw new FileNotFoundException("The language source is missing", path);
			}
			JObject source = JObject.Parse(File.ReadAllText(path));
			List<string> names = new List<string>();
			Dictionary<string, Dictionary<string, string>> texts = new Dictionary<string, Dictionary<string, string>>();
			foreach (JProperty language in source.Properties())
			{
				Dictionary<string, string> terms = new Dictionary<string, string>();
				foreach (JProperty term in ((JObject)language.Value).Properties())
				{
					terms[term.Name] = (string)term.Value;
				}
				names.Add(language.Name);
				texts[language.Name] = terms;
			}
			if (names.Count == 0)
			{
				throw new InvalidDataException("The language source " + path + " has no languages");
			}
			languageNames = names;
			languages = texts;
		}

		// Back to the start: the choice is read again from the data folder.
		internal static void reset()
		{
			savedLanguagePath = null;
		}
	}
}
