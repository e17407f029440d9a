// Stand-in for the Facebook SDK's Facebook.MiniJSON.Json (the SDK is not available here); it reads and writes JSON with Newtonsoft.Json.
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Facebook.MiniJSON
{
	// As MiniJSON: objects read as Dictionary<string, object>, arrays as List<object>, integers as long,
	// other numbers as double; null for text that is not JSON.
	public static class Json
	{
		public static object Deserialize(string json)
		{
			if (json == null) return null;
			try
			{
				return ToPlain(JToken.Parse(json));
			}
			catch (JsonReaderException)
			{
				return null;
			}
		}

		public static string Serialize(object obj)
		{
			return JsonConvert.SerializeObject(obj);
		}

		static object ToPlain(JToken token)
		{
			switch (token.Type)
			{
				case JTokenType.Object:
					var dict = new Dictionary<string, object>();
					foreach (var property in ((JObject)token).Properties())
						dict[property.Name] = ToPlain(property.Value);
					return dict;
				case JTokenType.Array:
					var list = new List<object>();
					foreach (var item in (JArray)token)
						list.Add(ToPlain(item));
					return list;
				case JTokenType.Integer:
					return token.Value<long>();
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
