/*
 * Holds one reward entry read from a JSON node: id, type code, icon, name, description key, item
 * string and a start–end range. The amount is not stored but rolled from that range on every read
 * of num, and mission rewards scale each roll by the mission's rate. A static check tells whether
 * an id is one of the listed ticket codes.
 */
using UnityEngine;
using System;

using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	public class Reward : IUpdateable , IReward
	{

		/// <summary>
		/// Explicit numeric codes, not declared in ascending order; IsSpecialTicket matches the
		/// thirteen 30xx entries.
		/// </summary>
		public enum REWARD_TYPE
		{
			DIAMOND = 0,
			HEART = 1,
			COIN = 2,
			ADD_HEART_LIMIT = 7,
			AVATAR_ITEM = 8,
			GACHA_TICKET = 3,
			MAIL_FRIEND_POINT = 4,
			MAIl_FB_FRIEND_POINT = 5,

			GACAH_TICKET_3001 = 3001,// 普通扭蛋
			GACAH_TICKET_3002 = 3002,// 普通扭蛋
			GACAH_TICKET_3003 = 3003,// 普通扭蛋
			GACAH_TICKET_3004 = 3004,// 普通扭蛋
			GACAH_TICKET_3005 = 3005,// 普通扭蛋

			GACAH_TICKET_3011 = 3011,// 神祈扭蛋
			GACAH_TICKET_3012 = 3012,// 神祈扭蛋
			GACAH_TICKET_3013 = 3013,// 神祈扭蛋
			GACAH_TICKET_3014 = 3014,// 神祈扭蛋
			GACAH_TICKET_3091 = 3091,// 信箱种奖励

			GACHA_TICKE_3088 = 3088, // 信箱种奖励
			GACHA_TICKE_3084 = 3084, // 信箱种奖励
			GACHA_TICKE_3078 = 3078, // 信箱种奖励

			CHRISMAS_EVENT_COIN = 21, // 2016圣诞季
			CHRISMAS_EVENT_COIN_2017 = 81, // 2017圣诞季

			CAT_AVATAR = 78,


		};

		public Reward ()
		{
		}

		public int id { get; set; }
		
		/// <summary>
		/// Unity's integer Random.Range leaves out its upper bound, so start 5 and end 10 give 5 to
		/// 9; each read draws a new value.
		/// </summary>
		public int num { get { return UnityEngine.Random.Range (start, end); } }

		public int start { get;  set; }

		public int end { get;  set; }

		public int type { get;  set; }

		public string icon { get;  set; }

		public string name { get;  set; }

		public string desc { get;  set; }

		public string desc_key { get;  set; }

		public string item { get; set; }

		public void Update(JSONNode data) {
			
			this.id = data.GetInt("id", 0);
			this.start = data.GetInt("num_start", 0);
			this.end = data.GetInt("num_end" , 0);
			this.type = data.GetInt("type", 0);
			this.icon = data.GetString("icon", null);
			this.desc_key = data.GetString("desc", null);
			this.name = data.GetString("name" , null );
			// item falls back to an empty string before trimming, while the other strings fall
			// back to null and the ints to 0.
			this.item = data.GetString("item", string.Empty ).Trim();
		}


		public int GetMissionRewardNum( int missionID )
		{
			IMissionConfig missionConfig = ModelInstance.Instance.missionConfigs.GetMission(missionID);

			return GetMissionRewardNum(missionConfig);
		}

		/// <summary>
		/// A null config logs an error and returns the unscaled roll; otherwise the roll is
		/// multiplied by num_up_rate and truncated, e.g. 7 × 1.5 = 10.5 gives 10.
		/// </summary>
		public int GetMissionRewardNum( IMissionConfig missionConfig )
		{
			if(missionConfig==null)
			{
				Debug.LogError("Reward GetMissionRewardNum error: mission config is null");
				return this.num;
			}

			return (int)(this.num * missionConfig.num_up_rate);
		}
			




		public static bool IsSpecialTicket (int id){
			switch (id)
			{
				case (int)REWARD_TYPE.GACAH_TICKET_3001:
				case (int)REWARD_TYPE.GACAH_TICKET_3002:
				case (int)REWARD_TYPE.GACAH_TICKET_3003:
				case (int)REWARD_TYPE.GACAH_TICKET_3004:
				case (int)REWARD_TYPE.GACAH_TICKET_3005:
				case (int)REWARD_TYPE.GACAH_TICKET_3011:
				case (int)REWARD_TYPE.GACAH_TICKET_3012:
				case (int)REWARD_TYPE.GACAH_TICKET_3013:
				case (int)REWARD_TYPE.GACAH_TICKET_3014:
				case (int)REWARD_TYPE.GACAH_TICKET_3091:
				case (int)REWARD_TYPE.GACHA_TICKE_3088:
				case (int)REWARD_TYPE.GACHA_TICKE_3084:
				case (int)REWARD_TYPE.GACHA_TICKE_3078:

					return true;
			}
			return false;
		}

	}
}
