using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	/// <summary>Merges the data kept on the device with the data the server keeps for the same bucket.</summary>
	public interface IMergeHandler
	{
		JSONNode MergeDictionaries(JSONNode localData, JSONNode remoteData);
	}
}
