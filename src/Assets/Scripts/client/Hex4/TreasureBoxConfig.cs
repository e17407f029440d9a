/*
 * One treasure box config row, with its fields filled from a JSON node by Update.
 */
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	public class TreasureBoxConfig: IUpdateable,ITreasureBox
	{
		public TreasureBoxConfig()
		{
			
		}
		public int id {
			get;
			set;
		}
		public int boxId {
			get;
			set;
		}
		public int weight {
			get;
			set;
		}
		public int repeat_gain {
			get;
			set;
		}
		public int rewardId {
			get;
			set;
		}
		/// <summary>
		/// The JSON keys are lowercase "boxid" and "rewardid", unlike the property names, and id is
		/// read from "id".
		/// </summary>
		public void Update(JSONNode data){

			
			boxId = data.GetInt("boxid");
			repeat_gain = data.GetInt ("repeat_gain");
			weight = data.GetInt ("weight");
			id = data.GetInt ("id");
			rewardId = data.GetInt ("rewardid");
			
		}
	}
}
