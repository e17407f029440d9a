namespace Alsanor.Services.KeyValueStore
{
	/// <summary>A Facebook friend's stored data, by Facebook id.</summary>
	public class SbsKeyValueStoreFbData
	{
		/// <summary>
		/// Both properties start null until set.
		/// </summary>
		public string fb_id { get; set; }
		public KeyValueStoreData data { get; set; }
	}
}
