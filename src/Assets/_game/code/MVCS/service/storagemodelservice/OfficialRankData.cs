/*
 * 官方人物分数
 */
using UnityEngine;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4 {
	public class  OfficialRankData
	{
		public OfficialRankData ()
		{
		}

		/// <summary>
		/// Filled from the activity_id key.
		/// </summary>
		public int actibity_id  { get;set;}
		
		public int Day { get;set; }
	
		public int Rank_Type { get;  set;}

		public int score1 { get; set;}

		public int score2 { get; set;}
		
		public int score3 { get; set;}

		public string reward1 { get; set; }
		
		public string reward2 { get;  set;}
		
		public string reward3 { get;  set;}
		
		public string reward4 { get; set;}

		public int index { get;  set;}

		/// <summary>
		/// index comes from the caller, not the JSON. score1 to score3 are read from npc_id_1 to
		/// npc_id_3 and reward1 to reward4 from local_mail_1 to local_mail_4; missing ints give 0
		/// and missing strings null.
		/// </summary>
		public void Update(int index, JSONNode data){
			this.index = index;
			this.actibity_id = data.GetInt ("activity_id", 0);
			this.Day = data.GetInt ("day",0);
			this.Rank_Type = data.GetInt ("rank_type", 0);
			this.score1 = data.GetInt ("npc_id_1", 0);
			this.score2 = data.GetInt ("npc_id_2", 0);
			this.score3 = data.GetInt ("npc_id_3", 0);
			this.reward1 = data.GetString ("local_mail_1", null);
			this.reward2 = data.GetString ("local_mail_2",null);
			this.reward3 = data.GetString ("local_mail_3", null);
			this.reward4 = data.GetString ("local_mail_4", null);
		}
	}

}
