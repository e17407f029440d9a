using System.Collections.Generic;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	/// <summary>Merges two copies of the GM command bucket ({"data": [commands]}): every command of
	/// either, once by id; a command carried out in one copy counts as carried out.</summary>
	public class CommandBucketMergeHandler : IMergeHandler
	{
		public JSONNode MergeDictionaries(JSONNode localData, JSONNode remoteData)
		{
			var merged = new List<JSONNode>();
			var indexById = new Dictionary<string, int>();
			Collect(remoteData, merged, indexById);
			Collect(localData, merged, indexById);

			JSONArray commands = JSON.Factory.CreateArray();
			foreach (JSONNode command in merged)
			{
				commands.Add(command);
			}
			JSONNode result = JSON.Factory.CreateObjectAsNode();
			result.Add("data", commands);
			return result;
		}

		private static void Collect(JSONNode bucket, List<JSONNode> merged, Dictionary<string, int> indexById)
		{
			if (bucket == null)
			{
				return;
			}
			foreach (JSONNode command in bucket.GetCollection("data", JSON.Factory.CreateArray()))
			{
				string id = command.GetString("id", null);
				if (string.IsNullOrEmpty(id))
				{
					continue;
				}
				int index;
				if (!indexById.TryGetValue(id, out index))
				{
					indexById[id] = merged.Count;
					merged.Add(command);
				}
				else if (command.GetBoolean("success", false) && !merged[index].GetBoolean("success", false))
				{
					merged[index] = command;
				}
			}
		}
	}
}
