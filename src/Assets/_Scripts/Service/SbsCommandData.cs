using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	/// <summary>A GM command from the server's command bucket: its id, and whether (and when) the game
	/// carried it out; the rest of the command is kept as it came.</summary>
	public class SbsCommandData
	{
		private readonly JSONNode _source;

		public SbsCommandData(JSONNode source)
		{
			_source = source;
			id = source.GetString("id");
			success = source.GetBoolean("success", false);
			completed_at = source.GetInt("completed_at", 0);
		}

		public string id { get; private set; }

		public bool success { get; set; }

		public int completed_at { get; set; }

		public JSONNode Serialize()
		{
			JSONNode node = JSON.Factory.CreateObjectAsNode();
			JSONObject source = _source as JSONObject;
			if (source != null)
			{
				foreach (string key in source.Keys)
				{
					node.Add(key, source[key]);
				}
			}
			node.Add("id", id);
			node.Add("success", success);
			node.Add("completed_at", completed_at);
			return node;
		}
	}
}
