/*
 * A level's configuration, filled through IUpdateable: energy, coin, first, best and energy
 * awards, best_char, difficulty, target text and boss name, star score thresholds, item lists for
 * prepare, retry and stage, and bless of god corner settings; its buff dictionary and activity are
 * set from outside.
 */
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public interface ICustomLevel : IUpdateable
	{
		int level { get; }
		IBuffDic buffDic { get; set; }
		IActivity activity { get; set; }
		int energy { get; }
		int coin_award { get; }
		int first_award { get; }
		int best_award { get; }
		int energy_award { get; }
		int best_char { get; }
		int levelDifficulty { get; }
		string level_target { get; }
		string bossName { get; }
		IList<int> starThresholds { get; }
		List<Custem_Level_Item> prepareItem { get; }
		List<Custem_Level_Item> prepareItemRetry { get; }
		List<Custem_Level_Item> stageItem { get; }
		bool isBlessOfGodCorner { get; }
		int blessOfGodCornerTime { get; }
		int triggerBlessOfGodCornerTimes { get; }
	}
}
