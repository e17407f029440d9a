// Stand-in for LitJson's JsonMapper (LitJson is not served by any registry here); it hands the work to Newtonsoft.Json.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LitJson
{
	public static class JsonMapper
	{
		// The JSON text of an object (dictionaries, lists, public properties and fields).
		public static string ToJson(object obj, bool prettyPrint)
		{
			return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None);
		}

		// The tree of a JSON text.
		public static JsonData ToObject(string json)
		{
			return new JsonData(JToken.Parse(json));
		}

		// An object of type T filled from a JSON text.
		public static T ToObject<T>(string json)
		{
			return JsonConvert.DeserializeObject<T>(json);
		}
	}
}
