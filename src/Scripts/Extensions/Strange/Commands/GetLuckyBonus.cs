/*
 * Rolls a lucky bonus item for the current level and reports it. First it checks whether this
 * level's corner bonus has finished charging, which may reset that level's progress and start a
 * cooldown. The result, together with the gold flag, boss and mini-level flags and the selected
 * buffs, is passed to the dice buff dictionary for a random buff. The buff becomes a level item
 * carrying its rarity. That item is dispatched as the result and logged. Level index and corner
 * progress come from ModelInstance.Instance, while the level's flags come from the injected
 * levelList.
 */
using System;
using System.Collections.Generic;
namespace Alsanor.Hex4
{
	/// <summary>
	/// Payload order matches the injected members: the gold-bonus flag first, then the selected
	/// buff ids.
	/// </summary>
	public class GetLuckyBonusSignal : strange.extensions.signal.impl.Signal<bool, IList<int>>
	{
		
	}
	
	public class GetLuckyBonus : strange.extensions.command.impl.Command
	{
		[Inject]
		public bool isGoldBonus
		{
			get;
			set;
		}
		
		[Inject]
		public IList<int> selectedBuffs
		{
			get;
			set;
		}
		
		[Inject]
		public IBuffDic buffdic
		{
			get;
			set;
		}
		
		[Inject]
		public IDiceBuffDic diceBuffDic
		{
			get;
			set;
		}
		
		[Inject]
		public LuckyBonusResultSignal bonusResult
		{
			get;
			set;
		}
		
		[Inject]
		public ILevelList levelList
		{
			get;
			set;
		}
		
		[Inject]
		public Pitaya.Services.IPitayaService pitaya
		{
			set;
			get;
		}
		
		[Inject]
		public ICustomLevelDic customLevels
		{
			set;
			get;
		}

		override public void Execute()
		{
            // Runs before the roll because a successful check resets that level's charge and
            // starts its cooldown.
            bool isCornerBonus = CheckTriggerBlessOfGodCornerBonus();
			IDiceBuff resultBuff = diceBuffDic.GetRandomBonusBuff(isGoldBonus, levelList.level.hasBoss, LevelType.GetLevelType(levelList.currentLevelIndex) == LevelType.TypeID.Mini, selectedBuffs, isCornerBonus);
			
			IBuff buffInfo = buffdic.getBuffById(resultBuff.item_id);
			// The returned item carries the buff's id, name, description, icon and tracking name
			// with num 1. Rarity is set separately from the rolled buff.
			Custem_Level_Item bonusItem = GetDiceItem(resultBuff.item_id);
			bonusItem.rare = resultBuff.rare_type;
            bonusResult.Dispatch(bonusItem);
            if (isCornerBonus)
            {
                shaco.Log.Info(string.Format("God of corner: trigger... rare_type={0} item_id={1}", resultBuff.rare_type, resultBuff.item_id));
            }
			
			// Gold bonuses get an extra lucky_bonus log on top of the general get_lucky_bonus log
			// below.
			if (isGoldBonus)
			{
				pitaya.pushLog(new Dictionary<string, string>{{"type", "lucky_bonus"}, {"amount", 1.ToString()}});
			}
			
			pitaya.pushLog(new Dictionary<string, string>{{"type", "get_lucky_bonus"},
															{"amount", 1.ToString()},
															{"level_id", ModelInstance.Instance.levelListService.currentLevelIndex.ToString()},
															{"bouns_id", resultBuff.item_id.ToString()},
															{"bouns_type", resultBuff.rare_type.ToString()}});
		}
		
		Custem_Level_Item GetDiceItem(int item_id) 
		{
			// Ids of 0 or below produce no item.
			if (item_id <= 0)
			{
				return null;
			}

			Custem_Level_Item result = new Custem_Level_Item();
			IBuff buffInfo = buffdic.getBuffById(item_id);
			result.item_id = buffInfo.id;
			result.item_desc = buffInfo.buff_desc;
			result.num = 1;
			result.item_name = buffInfo.buff_name;
			result.item_icon = buffInfo.icon;
			result.tracking_name = buffInfo.tracking_name;
			return result;
		}

        /// <summary>
        /// Returns true when the current corner-bonus level has reached its trigger count. It also
        /// mutates the user's per-level progress entry. This method never increments progress.
        /// </summary>
        private bool CheckTriggerBlessOfGodCornerBonus()
        {
            int curLevelIndex = Alsanor.Hex4.ModelInstance.Instance.levelListService.currentLevelIndex;
            var list = Alsanor.Hex4.ModelInstance.Instance.user.blessOfGodCornerProgress;
            var config = customLevels.GetItemByLevel(curLevelIndex);
            // Levels not configured as corner bonus levels never trigger.
            if (!config.isBlessOfGodCorner)
            {
                return false;
            }
            // The first visit only creates an empty progress entry and cannot trigger.
            if (!list.ContainsKey(curLevelIndex))
            {
                list.Add(curLevelIndex, new DiceBuffDic.BlessOfGodCornerCharge());
                return false;
            }
            var progress = list[curLevelIndex];
            // cdRecover holds the trigger time as DateTime binary. It is compared with server
            // time, not device time.
            if (progress.cdRecover > 0)
            {
                DateTime dtCdEnd = DateTime.FromBinary(progress.cdRecover);
                DateTime dtNow = Alsanor.Hex4.ModelInstance.Instance.pitayaService.serverDate;
                TimeSpan span = dtNow - dtCdEnd;
                // The cast truncates, so 29.9 minutes counts as 29. With blessOfGodCornerTime 30,
                // that keeps the cooldown until a full 30 minutes have passed.
                int elapsedMinutes = (int)span.TotalMinutes;
                shaco.Log.Info(string.Format("God of corner: count down(minutes)={0}", config.blessOfGodCornerTime - elapsedMinutes));
                if (elapsedMinutes >= config.blessOfGodCornerTime)
                {
                    progress.cdRecover = 0;
                }
            }
            // On trigger, the current server time is stored as the new cooldown start and the
            // charge restarts at 0.
            if (progress.progress >= config.triggerBlessOfGodCornerTimes)
            {
                progress.cdRecover = Alsanor.Hex4.ModelInstance.Instance.pitayaService.serverDate.ToBinary();
                progress.progress = 0;
                UnityEngine.Debug.Log("God of corner: completed charge...level id=" + curLevelIndex);
                return true;
            }
            return false;
        }
	}
}
