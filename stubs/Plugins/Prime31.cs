// Stand-in for the plugin maker's JSON helper (Prime31 namespace, string.dictionaryFromJson()): a JSON object as a
// Dictionary<string, object> of plain values, read with Newtonsoft.Json.
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Prime31
{
	public static class JsonExtensions
	{
		// Strings stay strings (no dates), whole numbers become long, other numbers double, true/false bool.
		public static Dictionary<string, object> dictionaryFromJson(this string json)
		{
			JsonSerializerSettings settings = new JsonSerializerSettings();
			settings.DateParseHandling = DateParseHandling.None;
			return JsonConvert.DeserializeObject<Dictionary<string, object>>(json, settings);
		}
	}
}
