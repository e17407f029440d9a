/*
 * Loads, writes and network-syncs JSON data; KeyValueStoreService has matching public methods.
 */
using System;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	public interface IUserDataService
	{
		JSONNode LoadFromDisk();
		void WriteToDisk(JSONNode data);
		void SynchronizeWithNetwork(JSONNode data, Action<bool> callback);
	}
}
