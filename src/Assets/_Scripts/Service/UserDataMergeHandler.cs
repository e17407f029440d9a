using System.Globalization;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	/// <summary>Merges two copies of a player's data so that no progress is lost: the members of both
	/// objects, merged member by member; arrays (the level scores, stars) item by item over the longer
	/// one; of two numbers the larger; of two other values the device's.</summary>
	public class UserDataMergeHandler : IMergeHandler
	{
		public JSONNode MergeDictionaries(JSONNode localData, JSONNode remoteData)
		{
			return Merge(localData, remoteData);
		}

		private static JSONNode Merge(JSONNode local, JSONNode remote)
		{
			if (local == null)
			{
				return remote;
			}
			if (remote == null)
			{
				return local;
			}

			JSONObject localObject = local as JSONObject;
			JSONObject remoteObject = remote as JSONObject;
			if (localObject != null && remoteObject != null)
			{
				JSONNode merged = JSON.Factory.CreateObjectAsNode();
				foreach (string key in localObject.Keys)
				{
					merged.Add(key, Merge(localObject[key], remoteObject[key]));
				}
				foreach (string key in remoteObject.Keys)
				{
					if (localObject[key] == null)
					{
						merged.Add(key, remoteObject[key]);
					}
				}
				return merged;
			}

			JSONArray localArray = local as JSONArray;
			JSONArray remoteArray = remote as JSONArray;
			if (localArray != null && remoteArray != null)
			{
				JSONArray merged = JSON.Factory.CreateArray();
				int count = System.Math.Max(localArray.Count, remoteArray.Count);
				for (int i = 0; i < count; i++)
				{
					merged.Add(Merge(i < localArray.Count ? localArray[i] : null, i < remoteArray.Count ? remoteArray[i] : null));
				}
				return merged;
			}

			double localNumber;
			double remoteNumber;
			if (IsNumber(local, out localNumber) && IsNumber(remote, out remoteNumber))
			{
				return remoteNumber > localNumber ? remote : local;
			}
			return local;
		}

		// a JSON number (its text is the number itself, unquoted)
		private static bool IsNumber(JSONNode node, out double value)
		{
			value = 0;
			return !(node is JSONObject) && !(node is JSONArray)
				&& double.TryParse(node.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
		}
	}
}
