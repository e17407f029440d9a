using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	// A lucky bonus of the super_bonus config: a buff the dice may give, its rarity (3 and up: gold,
	// 4 and up: the best) and its chance.
	public class DiceBuff : IDiceBuff
	{
		public int item_id { get; private set; }
		public int rare_type { get; private set; }
		public int percent { get; private set; }
		// only in levels with a boss
		public bool boss_only { get; private set; }
		// 1: also in mini levels
		public int flag { get; private set; }

		/// <summary>
		/// boss_only and flag are optional: false and 0 when absent.
		/// </summary>
		public void Update(JSONNode data)
		{
			item_id = data.GetInt("item_id");
			rare_type = data.GetInt("rare_type");
			percent = data.GetInt("percent");
			boss_only = data.GetBoolean("boss_only", false);
			flag = data.GetInt("flag", 0);
		}
	}
}
