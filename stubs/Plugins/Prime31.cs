// Stand-in for the plugin maker's JSON helper (Prime31 namespace, string.dictionaryFromJson()): a JSON object as a
// Dictionary<string, object> of plain values, read with Newtonsoft.Json.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Prime31
{
	public static class JsonExtensions
	{
		// Strings stay strings, whole numbers become long, other numbers double, true/false bool, null null;
		// nested objects become dictionaries and arrays List<object>. Null when the text is not a JSON object.
		public static Dictionary<string, object> dictionaryFromJson(this string json)
		{
			if (json == null)
			{
				return null;
			}
			JToken token;
			try
			{
				using (JsonTextReader reader = new JsonTextReader(new StringReader(json)))
				{
					reader.DateParseHandling = DateParseHandling.None;
					reader.FloatParseHandling = FloatParseHandling.Double;
					token = JToken.ReadFrom(reader);
				}
			}
			catch (JsonException)
			{
				return null;
			}
			JObject jsonObject = token as JObject;
			return jsonObject == null ? null : toDictionary(jsonObject);
		}

		private static Dictionary<string, object> toDictionary(JObject jsonObject)
		{
			Dictionary<string, object> result = new Dictionary<string, object>();
			foreach (JProperty property in jsonObject.Properties())
			{
				result[property.Name] = toPlain(property.Value);
			}
			return result;
		}

		private static object toPlain(JToken token)
		{
			switch (token.Type)
			{
				case JTokenType.Object:
					return toDictionary((JObject)token);
				case JTokenType.Array:
					List<object> list = new List<object>();
					foreach (JToken item in token)
					{
						list.Add(toPlain(item));
					}
					return list;
				case JTokenType.Integer:
					object number = ((JValue)token).Value;
					return number is System.Numerics.BigInteger ? (object)(double)(System.Numerics.BigInteger)number : token.Value<long>();
				case JTokenType.Float:
					return token.Value<double>();
				case JTokenType.Boolean:
					return token.Value<bool>();
				case JTokenType.Null:
				case JTokenType.Undefined:
					return null;
				default:
					return token.Value<string>();
			}
		}
	}
}
