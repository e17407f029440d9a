/*
 * 活动数据配置
 */
using UnityEngine;
using System.Collections.Generic;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4 {
	public class PuzzleMissionConfig :  IUpdateable,IPuzzleMissionConfig
	{
		public PuzzleMissionConfig ()
		{
		}

		public int id { get; set; }

		public string desc { get; set; }

		public string tips { get; set; }

		public int missionType { get; set; }

		public int picId { get; set; }

		public int totalPic { get; set; }

		public int goalPara1 { get; set; }

		public List<int> goalPara2 { get; set; }

		public int countType { get; set; }

		public int minLevel { get; set; }

		public int maxLevel { get; set; }

		public int avatarOnly { get; set; }

		public List<int> items { get; set; }

		public List<int> mini { get; set; }

		/// <summary>
		/// The stored id is the JSON id plus 1000, so 5 becomes 1005; totalPic falls back to 100
		/// when totao_pics is missing; avatarOnly is char divided by 1000 in integer division, so
		/// 2003 gives 2 and 999 gives 0.
		/// </summary>
		public void Update(JSONNode data) {
			this.desc = data.GetString ("desc", string.Empty);
			this.tips = data.GetString ("tips", string.Empty);
			this.missionType = data.GetInt ("goal_type", 0);
			this.picId = data.GetInt ("pic", 0);
			this.totalPic = data.GetInt ("totao_pics", 100);
			this.id = data.GetInt ("id", 0)+1000;
			this.goalPara1 = data.GetInt ("para_1", 0);
			this.goalPara2 = GetParamList (data.GetString ("para_2", null));
			this.items = GetParamList (data.GetString ("items", null));
			this.mini = GetParamList (data.GetString ("mini", null));
			this.countType = data.GetInt ("type", 0);
			this.avatarOnly = data.GetInt ("char", 0)/1000;
			this.minLevel = data.GetInt ("start", 0);
			this.maxLevel = data.GetInt ("end", 0);
		}

		/// <summary>
		/// Splits on commas, skips empty pieces and keeps only values above zero, so "3,,0,7" gives
		/// [3, 7]; null or empty input gives an empty list, not null. int.Parse throws on a piece
		/// that isn't a number.
		/// </summary>
		private List<int> GetParamList(string str) {
			List<int> paraList = new List<int> ();
			if (string.IsNullOrEmpty (str)) {
				return paraList;
			}
			string[] paraArray =str.Split(new char[1] {','});
			int para = 0;
			for (int i=0; i < paraArray.Length; i++) {
				if (string.IsNullOrEmpty (paraArray [i])) {
					continue;
				}
				para = int.Parse (paraArray [i]);
				if (para > 0) {
					paraList.Add (para);
				}
			}
			return paraList;
		}
	}
}
