/*
 * Wraps one Facebook app request held as a JSON-style dictionary. Setting content replaces its
 * "data" entry, a JSON string, with the parsed object, so data and type read from the parsed
 * dictionary. Every accessor goes through GetData, which returns a default when the dictionary is
 * null or the key is missing. Lookups such as from.id therefore give an empty string instead of
 * throwing, and before content is set every getter returns an empty value.
 */
using Facebook.MiniJSON;
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public class FBRequest
	{
		private IDictionary<string, object> _content;

		public string id
		{
			get;
			private set;
		}

		/// <summary>
		/// One shared instance is returned for every missing dictionary, so writing into a
		/// dictionary obtained this way would show up in every later miss.
		/// </summary>
		private static readonly IDictionary<string, object> emptyDict;

		public IDictionary<string, object> content
		{
			get
			{
				return this._content;
			}
			set
			{
				this._content = value;
				// The "data" string is read once and then overwritten with the parsed result, so
				// setting the same dictionary as content a second time would hand GetString a
				// parsed object instead of a string.
				string @string = FBRequest.GetString(this._content, "data");
				this._content["data"] = Json.Deserialize(@string);
			}
		}

		public IDictionary<string, object> data
		{
			get
			{
				return FBRequest.GetDict(this.content, "data");
			}
		}

		public string senderId
		{
			get
			{
				IDictionary<string, object> dict = FBRequest.GetDict(this.content, "from");
				return FBRequest.GetString(dict, "id");
			}
		}

		public string senderName
		{
			get
			{
				IDictionary<string, object> dict = FBRequest.GetDict(this.content, "from");
				return FBRequest.GetString(dict, "first_name");
			}
		}

		public string type
		{
			get
			{
				return FBRequest.GetString(this.data, "type");
			}
		}

		static FBRequest()
		{
			FBRequest.emptyDict = new Dictionary<string, object>();
		}

		public FBRequest(string id)
		{
			this.id = id;
		}

		private static IDictionary<string, object> GetDict(IDictionary<string, object> dict, string key)
		{
			return FBRequest.GetData<IDictionary<string, object>>(dict, key, FBRequest.emptyDict);
		}

		private static T GetData<T>(IDictionary<string, object> dict, string key, T defValue)
		{
			// Starts from the default because TryGetValue sets `value` to null when the key is
			// missing; the following branch puts the default back. A null dictionary skips the
			// lookup and keeps the default.
			object value = defValue;
			if (dict != null && !dict.TryGetValue(key, out value))
			{
				value = defValue;
			}
			// The cast throws an InvalidCastException when the stored value has another type, for
			// example when "data" holds a list rather than a dictionary.
			return (T)value;
		}

		private static string GetString(IDictionary<string, object> dict, string key)
		{
			return FBRequest.GetData<string>(dict, key, string.Empty);
		}
	}
}
