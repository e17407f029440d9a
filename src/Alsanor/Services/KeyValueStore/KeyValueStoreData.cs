using Alsanor.Foundation.Json;

namespace Alsanor.Services.KeyValueStore
{
	/// <summary>A value of the SBS key-value store: its JSON text, and the same parsed.</summary>
	public class KeyValueStoreData
	{
		public string Data { get; set; }

		public JSONNode Dictionary
		{
			get { return JSON.Deserialize(Data); }
		}
	}
}
