/*
 * Picks a random bonus buff from the gold, boss and mini flags, optional selected buffs and a
 * forced gold bonus, and reloads bonuses from JSON.
 */
using System.Collections.Generic;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	public interface IDiceBuffDic : IUpdateable
	{
		IDiceBuff GetRandomBonusBuff(bool is_gold, bool hasBoss, bool isMini, IList<int> selectedBuffs = null, bool forceGoldBonus = false);
		void UpdateBonus(JSONNode data);
	}
}
