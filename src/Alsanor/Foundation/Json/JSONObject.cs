using System.Collections.Generic;

namespace Alsanor.Foundation.Json
{
	/// <summary>A JSON object; its members keep the order in which they were added.</summary>
	public class JSONObject : JSONNode
	{
		private readonly List<string> _keys = new List<string>();
		private readonly Dictionary<string, JSONNode> _members = new Dictionary<string, JSONNode>();

		public ICollection<string> Keys
		{
			get { return _keys.AsReadOnly(); }
		}

		public override JSONNode this[string key]
		{
			get
			{
				JSONNode node;
				return key != null && _members.TryGetValue(key, out node) ? node : null;
			}
		}

		// Sets a member; a key added again keeps its place.
		internal void Set(string key, JSONNode value)
		{
			if (!_members.ContainsKey(key))
			{
				_keys.Add(key);
			}
			_members[key] = value ?? JSONValue.Null;
		}

		internal override void Write(JSONWriter writer)
		{
			writer.BeginObject();
			foreach (string key in _keys)
			{
				writer.Key(key);
				_members[key].Write(writer);
			}
			writer.EndObject();
		}
	}
}
