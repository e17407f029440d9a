/*
 * Keeps bonus dice buff configs and draws one at random by weight. UpdateBonus rebuilds the list
 * and precomputes a weight total for each pool: silver or gold (rare type 3 and up), with or
 * without boss-only entries, mini entries (flag 1), and the forced pool of rare type 4 and up.
 * GetRandomBonusBuff draws a number below the matching total. It then walks the list adding up the
 * weights of entries that its filters admit, and returns the first entry whose running sum exceeds
 * the draw. Update does nothing, so UpdateBonus must have run before any draw.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using Alsanor.Foundation.Json;


namespace Alsanor.Hex4
{
	public class DiceBuffDic : IUpdateable,IDiceBuffDic
	{
		private const int GOLD_RARE = 3;

		public class BlessOfGodCornerCharge
		{
			public long cdRecover;
			public int progress;
		}

		private List<IDiceBuff> _diceBuffList = new List<IDiceBuff>();

		private List<IDiceBuff> _bonusBuffList = new List<IDiceBuff>();

		public List<IDiceBuff> bonusBuffList
		{
			get{ return _bonusBuffList;}
		}

		private int silver_percent;
		private int gold_percent;
		private int silver_all_percent;
		private int gold_all_percent;
		private int gold_real_percent;
		private int silver_mini_percent;
		private int gold_mini_percent;


        /// <summary>
        /// Example: silver, no boss, admitted weights 30, 50 and 20 (silver_percent 100), draw 45.
        /// The running sum is 30 (not above 45), then 80 (above 45), so the second entry is
        /// returned.
        /// </summary>
        public IDiceBuff GetRandomBonusBuff(bool is_gold,bool hasBoss,bool isMini,IList<int> selectedBuffs = null,bool forceGoldBonus = false)
		{
			int randomRatio = 0;
			int rare_type = is_gold ? GOLD_RARE : 1;
			if (isMini)
			{
				randomRatio = UnityEngine.Random.Range (0,is_gold ? gold_mini_percent : silver_mini_percent);
			}
			else if(is_gold) 
			{
				randomRatio = UnityEngine.Random.Range (0, hasBoss ? gold_all_percent : gold_percent);
			}
			else
			{
				randomRatio = UnityEngine.Random.Range (0, hasBoss ? silver_all_percent : silver_percent);
			}
			// Forcing overrides both the draw range, which becomes the rare-4 total, and the
			// filter, so that only rare type 4 and up is admitted.
			if (forceGoldBonus) 
			{
				randomRatio = UnityEngine.Random.Range (0, this.gold_real_percent);
			}
			int percent = 0;
			IDiceBuff retConfig = null;
			for (int i = 0; i < bonusBuffList.Count; i++) 
			{
				IDiceBuff config = bonusBuffList[i];
                // When 10005 is among the selected buffs, item 11027 is skipped here, while its
                // weight stays in the precomputed total.
                if (selectedBuffs != null && selectedBuffs.Contains(10005) && config.item_id == 11027)
                {//每关只出一次黄包车
					continue;
				}
				if (forceGoldBonus)
				{
					// Item 11022 is remembered as the fallback before the rare-type filter runs,
					// so it can be returned even if its rare type is below 4.
					if(config.item_id == 11022)
					{
						retConfig = config;
					}
					if (config.rare_type < 4)
					{
						continue;
					}
				}
				else if (config.rare_type < rare_type)
				{
					continue;
				}
				if (config.boss_only == true && !hasBoss) {
					continue;
				}
				if (isMini && config.flag != 1) {
					continue;
				}
				percent = percent + config.percent;
				if (randomRatio < percent) 
				{
					return config;
				}
			}
			int currentLevel = ModelInstance.Instance.levelListService.currentLevelIndex;
			Debug.LogWarning("WRONG IN GetRandomBonusBuff level=" + currentLevel + "is_gold=" + is_gold + " hasBoss=" + hasBoss  + " isMini=" +  isMini);
			// Reached when no running sum passes the draw. It logs a warning and returns the
			// remembered item or the first entry; an empty list makes bonusBuffList[0] throw
			// ArgumentOutOfRangeException.
			return retConfig!=null ? retConfig: bonusBuffList[0];
		}


		public void Update (JSONNode data)
		{

		}
		
		public void UpdateBonus(JSONNode data)
		{
			bonusBuffList.Clear();
			JSONArray array = data.GetCollection("content");

			// Totals are reset before summing so that a reload does not add onto the previous
			// config's weights.
			silver_percent  = 0;
			gold_percent = 0;
			gold_all_percent = 0;
			silver_all_percent = 0;
			gold_mini_percent = 0;
			silver_mini_percent = 0;
			gold_real_percent = 0;
					
			foreach(var node in array)
			{
				IDiceBuff item = new DiceBuff();
				item.Update(node);
				if (!item.boss_only)
				{
					silver_percent += item.percent;
				}
				silver_all_percent += item.percent;

				if (item.flag == 1)
				{
					silver_mini_percent += item.percent;
				}

				// Rare type 3 and up feeds the gold pools, matching GOLD_RARE in the draw filter;
				// rare type 4 and up also feeds the forced pool.
				if (item.rare_type >= 3)
				{
					if (!item.boss_only)
					{
						gold_percent += item.percent;
					}
					gold_all_percent += item.percent;
					
					if (item.flag == 1)
					{
						gold_mini_percent += item.percent;
					}
				}

				if(item.rare_type >=4)
				{
					gold_real_percent += item.percent;
				}

				bonusBuffList.Add(item);
			}

		}
	}
}
