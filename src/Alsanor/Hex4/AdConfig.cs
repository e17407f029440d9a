using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	// A video ad of the adconfig (1: the HUD's, 2: for energy, 4: before a level) and what watching it gives.
	public class AdConfig : IAdConfig
	{
		public int adID { get; private set; }
		public bool isOpen { get; private set; }
		public int rewardID { get; private set; }
		// the local mail that gives the reward, where the ad gives it by mail
		public string mid { get; private set; }
		// how many times it may be watched in a day, and the seconds to wait between two
		public int times { get; private set; }
		public int interval { get; private set; }

		/// <summary>
		/// Overwrites every field from one adconfig entry, so the same instance can be refilled
		/// from new data; a missing mid becomes string.Empty.
		/// </summary>
		public void Update(JSONNode data)
		{
			adID = data.GetInt("ad_id");
			isOpen = data.GetBoolean("is_open");
			rewardID = data.GetInt("reward_id");
			mid = data.GetString("mid", string.Empty);
			times = data.GetInt("times");
			interval = data.GetInt("interval");
		}
	}
}
