/*
 * On each Update, builds a new dictionary from login day to reward mid out of the "content" array,
 * replacing the old one instead of clearing it. The property is null until the first Update.
 */
using Alsanor.Foundation.Json;
using System.Collections.Generic;

public class ContinousLoginBonusConfig:IContinousLoginBonusConfig, Alsanor.Hex4.IUpdateable
{
	public ContinousLoginBonusConfig ()
	{
	}

	#region IContinousLoginBonusConfig implementation
	public Dictionary<int, ContinousLoginBonusConfig.ContinousLoginBonusRewardInfo> continousLoginBonusRewardInfos {
		get;
		set;
	}
	public class ContinousLoginBonusRewardInfo
	{
		public int day;
		public string mid;
	}
	#endregion

	#region IUpdateable implementation
	public void Update (Alsanor.Foundation.Json.JSONNode data)
	{
		continousLoginBonusRewardInfos = new Dictionary<int, ContinousLoginBonusRewardInfo> ();
		JSONArray bonusArray = data.GetCollection ("content");
		foreach (JSONNode bonusItemData in bonusArray) 
		{
			var info = new ContinousLoginBonusRewardInfo ();
			info.day = bonusItemData.GetInt ("day");
			info.mid = bonusItemData.GetString ("mid");
			// Add throws ArgumentException on a repeated day, which leaves the new dictionary
			// partly filled.
			continousLoginBonusRewardInfos.Add (info.day, info);
		}
	}
	#endregion
}
