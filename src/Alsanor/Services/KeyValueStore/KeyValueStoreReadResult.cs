namespace Alsanor.Services.KeyValueStore
{
	/// <summary>What reading a key of the SBS key-value store brings: the stored value.</summary>
	public class KeyValueStoreReadResult
	{
		/// <summary>
		/// Starts null until assigned.
		/// </summary>
		public KeyValueStoreData Data { get; set; }
	}
}
