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
		// has can be set; another name is ignored.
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
				string language = find(value);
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

		// Whether the source has the language.
		public static bool HasLanguage(string language, bool allowRegion)
		{
			load();
			return find(language) != null;
		}

		// The source's languages, as a new list each call.
		public static List<string> GetAllLanguages()
		{
			load();
			return new List<string>(languageNames);
		}

		private static string find(string language)
		{
			foreach (string name in languageNames)
			{
				if (string.Equals(name, language, StringComparison.OrdinalIgnoreCase))
				{
					return name;
				}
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
				currentLanguage = (File.Exists(saved) ? find(File.ReadAllText(saved).Trim()) : null) ?? languageNames[0];
			}
		}

		private static void loadSource()
		{
			string path = Path.Combine(AppContext.BaseDirectory, "Resources", SourceFile);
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
			languageNames = names;
			languages = texts;
		}

		// Back to the start: the choice is read again from the data folder.
		internal static void Reset()
		{
			savedLanguagePath = null;
		}
	}
}
