/*
 * Stores per-mission progress as one int per mission ID: value / 1000 is the state and value %
 * 1000 is a parameter. It also keeps the date when the daily missions were last reset. Update and
 * Export convert this to and from two save strings. CheckIsNewDay compares today's local date with
 * the stored one and zeroes every daily mission when a new day has begun.
 */
using System.Collections.Generic;
using Alsanor.Foundation.Json;
using System;
using UnityEngine;

namespace Alsanor.Hex4
{


	public class MissionData
	{

		public Dictionary<int,int> missionDoneData = new Dictionary<int, int> ();
		public int freshYear;
		public int freshDayOfYear;
		public int freshDayOfWeek;
		private const string Mission_DONE_DATA = "Mission_DONE_DATA";
		private const string Mission_FRESH_TIME = "Mission_FRESH_TIME";
		float lastCheckTime;



		public void Update(JSONNode data)
		{
			freshDayOfWeek = 0;//new field, may be empty

			missionDoneData = JSON.Deserialize <Dictionary<int,int>>(data.GetString(Mission_DONE_DATA));

			// The date is saved as "year?dayOfYear?dayOfWeek"; a missing value reads as "0?0?0",
			// and a two-part string leaves dayOfWeek at 0. Non-numeric parts make int.Parse throw.
			string[] freshTime = data.GetString(Mission_FRESH_TIME, "0?0?0").Split('?');
			freshYear = int.Parse(freshTime[0]);
			freshDayOfYear = int.Parse(freshTime[1]);
			if(freshTime.Length > 2)
			{
				freshDayOfWeek = int.Parse(freshTime[2]);
			}

		}


		//------------------setter-----------------------------

		public void SetMissionData(int Mission_id,int data)
		{
			missionDoneData[Mission_id] = data;
		}
		public void RemoveMissionData(int Mission_id)
		{
			if(missionDoneData.ContainsKey(Mission_id))
			{
				missionDoneData.Remove(Mission_id);
			}
		}

		//-----------------individual mission-----------
		public void SetMissionState(int Mission_id,int state)
		{
			// Keeps the parameter and replaces the state: 2045 with state 1 becomes 45 + 1000 =
			// 1045. Parameters only round-trip in the range 0 to 999.
			SetMissionData(Mission_id, GetMissionData(Mission_id) % 1000+  state * 1000);
		}
		public int GetMissionState(int Mission_id)
		{
			return GetMissionData(Mission_id) / 1000 ;
		}
		public int GetMissionParam(int Mission_id)
		{
			return GetMissionData(Mission_id) % 1000;
		}
		public int GetMissionData(int Mission_id)
		{
			if(missionDoneData.ContainsKey(Mission_id))
			{
				return missionDoneData[Mission_id];;
			}
			// Reading an unknown ID stores 0 for it, so that ID also appears in the next Export.
			missionDoneData[Mission_id] = 0;
			return 0;
		}

		public bool CheckIsNewDay(IMissionConfigList missionConfigs) 
		{
			IList<IMissionConfig> dailyMissions = missionConfigs.AllDailyMissionConfigs;
			// Checks at most once per 10 s of real time since startup; because lastCheckTime
			// starts at 0, calls in the first 10 s return false.
			if (Time.realtimeSinceStartup - lastCheckTime < 10f)
			{
				return false;
			}
			lastCheckTime = Time.realtimeSinceStartup;
			DateTime now = DateTime.Now;
			// Set before the date test, so the config gets the stored weekday even when no reset
			// follows.
			missionConfigs.dayOfWeek = freshDayOfWeek;
			int freshDayOfYear2 = now.DayOfYear;
			int freshYear2 = now.Year;
			// Same year with a day that is not later, or an earlier year, means no new day. Stored
			// day 200 with today's day 201 in the same year resets, and so does any day of a later
			// year.
			if(freshDayOfYear2 <= freshDayOfYear && freshYear2 == freshYear ) 
			{
				return false;
			}
			if(freshYear2 < freshYear)
			{
				return false;
			}
			freshDayOfYear = now.DayOfYear;
			freshYear = now.Year;
			freshDayOfWeek = (int)now.DayOfWeek;
			missionConfigs.dayOfWeek = freshDayOfWeek;
			
			foreach (IMissionConfig mission in dailyMissions) 
			{
				SetMissionData(mission.id, 0);
			}
			return true;
		}
		public int GetRewardCount(IList<IMissionConfig> missionList)
		{
			int count = 0;
			int done = 0;
			foreach(IMissionConfig missionInstance in missionList)
			{
				done = GetMissionData(missionInstance.id);
				// Only state 1 (values 1000 to 1999) counts here, while GetDoneMissionNum counts
				// any state of 1 or more.
				if (done >= 1000 && done < 2000) {
					count ++;
				}
			}
			return count;
		}
		public int GetDoneMissionNum(IList<IMissionConfig> missionList)
		{
			int count = 0;
			int done = 0;
			foreach(IMissionConfig missionInstance in missionList)
			{
				done = GetMissionData(missionInstance.id);
				if (done >= 1000) {
					count ++;
				}
			}
			return count;
		}

		public IDictionary<string, string> Export()
		{
			var result = new Dictionary<string, string>();
			result[Mission_DONE_DATA] = JSON.Serialize(missionDoneData);
			result[Mission_FRESH_TIME] = freshYear+"?"+freshDayOfYear+"?"+freshDayOfWeek;
			return result;
		}

	}


}
