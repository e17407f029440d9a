// Stand-in for LitJson's JsonData (LitJson is not served by any registry here); it wraps a Newtonsoft.Json token.
using System.Globalization;
using Newtonsoft.Json.Linq;

namespace LitJson
{
	// A node of a JSON tree: an object (indexed by key), an array (indexed by position, Count) or a
	// value, whose ToString is the value's text as LitJson gives it (numbers invariant, true/false).
	public class JsonData
	{
		readonly JToken m_Token;

		internal JsonData(JToken token)
		{
			m_Token = token;
		}

		public JsonData this[string key]
		{
			get
			{
				var obj = m_Token as JObject;
				JToken value;
				if (obj == null || !obj.TryGetValue(key, out value))
					throw new System.Collections.Generic.KeyNotFoundException("The JSON object has no key " + key);
				return new JsonData(value);
			}
		}

		public JsonData this[int index]
		{
			get
			{
				var array = m_Token as JArray;
				if (array == null)
					throw new System.InvalidOperationException("The JSON node is not an array");
				return new JsonData(array[index]);
			}
		}

		// The number of items of an array or of keys of an object.
		public int Count
		{
			get
			{
				var container = m_Token as JContainer;
				return container == null ? 0 : container.Count;
			}
		}

		public override string ToString()
		{
			switch (m_Token.Type)
			{
				case JTokenType.String:
					return m_Token.Value<string>();
				case JTokenType.Integer:
					return m_Token.Value<long>().ToString(CultureInfo.InvariantCulture);
				case JTokenType.Float:
					return m_Token.Value<double>().ToString(CultureInfo.InvariantCulture);
				case JTokenType.Boolean:
					return m_Token.Value<bool>() ? "True" : "False";
				case JTokenType.Null:
					return string.Empty;
				case JTokenType.Object:
					return "JsonData object";
				case JTokenType.Array:
					return "JsonData array";
				default:
					return m_Token.ToString();
			}
		}
	}
}
