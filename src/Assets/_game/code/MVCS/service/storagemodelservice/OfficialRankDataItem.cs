/*
 * 官方人物分数
 */
using UnityEngine;
using System;

namespace Alsanor.Hex4 {
	public class  OfficialRankItemData : IComparable<OfficialRankItemData>
	{
		public OfficialRankItemData ()
		{
		}

		public int score { get; set; }
		
		public string official_id{ get; set; }
		
		public int avatar { get; set; }
		
		public string official_name { get; set; }
		
		public string banner { get; set; }
		
		/// <summary>
		/// Orders by descending score: a higher score in other returns 1, so sorting puts 30 before
		/// 10; equal scores compare as 0.
		/// </summary>
		public int CompareTo( OfficialRankItemData other)
		{
			if( other.score > score )
			{
				return 1;
			}
			else if( other.score == score )
			{
				return 0;
			}else
			{
				return -1;
			}
		}
	}

}
