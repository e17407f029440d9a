/*
 * Loads challenge entries keyed by the string "activityID_longchallengeID". Each entry's
 * pipe-separated level list becomes an int array with its minimum and maximum precomputed, and its
 * comma-separated reward mail IDs are kept as strings. GetChallengeInfo builds the same key and
 * logs an error and returns null when the key is absent.
 */
using System.Collections.Generic;
using Alsanor.Foundation.Json;
using UnityEngine;

namespace Alsanor.Hex4
{
	public class LongChallengeConfig : IUpdateable, ILongChallengeConfig 
	{
		private Dictionary<string, LongChallengeInfo> _longchallengeInfos = new Dictionary<string, LongChallengeInfo>();

		public LongChallengeConfig()
		{

		}

		public LongChallengeInfo GetChallengeInfo(int activityID, int longchallengeID)
		{
			LongChallengeInfo ret = null;
			// Example: activity 5 with challenge 2 gives the key "5_2".
			string key = GetConditionKey(activityID,longchallengeID);
			if (!_longchallengeInfos.ContainsKey(key))
			{
				Debug.LogError("LongChallengeConfig GetChallengeInfo error: not found data by activity id="+ key);
				return ret;
			}

			ret =  _longchallengeInfos[key];
			return ret;
		}
		
		#region IUpdateable implementation
		
		public void Update (JSONNode data)
		{
			// The map is cleared first, so a reload starts empty.
			_longchallengeInfos.Clear();
			
			JSONArray collection = data.GetCollection ("content", null);
			
			foreach (JSONNode item in collection) {
				LongChallengeInfo info  = new LongChallengeInfo();
				info.activityID = item.GetInt("activity_id",0);
				info.longchallengeID = item.GetInt("longchallenges_id",0);
				info.levels = ExtensionList.ToArrayConvert<string,int>(ExtensionString.Split(item.GetString("levels",null),"|"));
				info.unlockNeedStars = item.GetInt("stars",0);
				info.reawrdMailIDs = ExtensionString.Split(item.GetString("reward_mails_id",null),",");
				info.popupPictureFileName = item.GetString("popup_picture",null);
                // With no levels, minLevelID stays int.MaxValue and maxLevelID stays int.MinValue.
                if (!ExtensionList.IsNullOrEmpty<int>(info.levels))
                {
                    for (int i = 0; i < info.levels.Length; i++)
                    {
                        // Example: levels 12, 10, 15 give a min of 10 and a max of 15.
                        if (info.maxLevelID < info.levels[i])
                        {
                            info.maxLevelID = info.levels[i];
                        }
                        if (info.minLevelID > info.levels[i])
                        {
                            info.minLevelID = info.levels[i];
                        }
                    }
                }

				var key = GetConditionKey(info.activityID,info.longchallengeID);
				
				// Dictionary.Add throws ArgumentException if one load contains the same activity
				// and challenge pair twice.
				_longchallengeInfos.Add(key,info);
			}
		}
		
		#endregion

		private static string GetConditionKey(int activityID, int longchallengeID)
	    {
			return activityID + "_" + longchallengeID;
	    }

		public class LongChallengeInfo
		{
			public int activityID;
			public int longchallengeID;
			public int[] levels = new int[]{};
            /// <summary>
            /// Starting at the extreme values lets the first level replace both bounds.
            /// </summary>
            public int minLevelID = int.MaxValue;
            public int maxLevelID = int.MinValue;
			public string[] reawrdMailIDs = new string[]{};
			public int unlockNeedStars;
			public string popupPictureFileName = string.Empty;
			public string conditionID 
			{
				get{
					// Recomputes the same key used by the map, so it always matches the lookup
					// key.
					return GetConditionKey(activityID,longchallengeID);
				}
			}
		}
	}
}
