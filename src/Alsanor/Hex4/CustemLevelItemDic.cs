/*
 * Holds custom level configs keyed by level number, built from the "content" JSON array. Each
 * level gets the injected buff dictionary and the activity for id 6 before it parses its node, so
 * the injected properties must be set before Update runs. UpdateActivityConfig later swaps in a
 * new activity on every level, and on those prepare items whose buff carries a positive discount
 * rate. UpdateLevelListScore copies three-value star thresholds from these levels onto the
 * matching entries of a level list.
 */
using System.Collections.Generic;

using UnityEngine;
using Alsanor.Foundation.Json;


namespace Alsanor.Hex4
{
	public class CustomLevelDic : IUpdateable,ICustomLevelDic
	{
		public CustomLevelDic()
		{
		}

		[Inject]
        public IBuffDic buffDic { get; set; }

		[Inject]
		public IActivityConfig activityConfig{ get; set; }

        private Dictionary<int, ICustomLevel> _customLevels = new Dictionary<int, ICustomLevel>();
        public Dictionary<int, ICustomLevel> customLevels { get { return _customLevels; } }

        public void Update(JSONNode data)
        {
            customLevels.Clear();
            JSONArray array = data.GetCollection("content");
            foreach(var node in array)
			{
                ICustomLevel level = new CustomLevel();
                level.buffDic = buffDic;
                level.activity = activityConfig.GetActivity(6);
                level.Update(node);
                // A later entry with the same level number replaces the earlier one.
                customLevels[level.level] = level;
            }
        }

		public void UpdateActivityConfig(IActivity activity)
		{
			// Prepare items whose buff is missing or has no positive discount rate keep their old
			// activity. The level's own activity is replaced in every case.
			foreach(int key in this.customLevels.Keys)
			{
				ICustomLevel levelItem = customLevels[key];
				Custem_Level_Item item = null;
				for (int i = 0; i < levelItem.prepareItem.Count; i++)
				{
					item = levelItem.prepareItem[i];
					IBuff buff = buffDic.getBuffById(item.item_id);
					if (buff != null && buff.discount_rate > 0)
					{
						item.activity = activity;
					}
				}
				for (int i = 0; i < levelItem.prepareItemRetry.Count; i++)
				{
					item = levelItem.prepareItemRetry[i];
					IBuff buff = buffDic.getBuffById(item.item_id);
					if (buff != null && buff.discount_rate > 0)
					{
						item.activity = activity;
					}
				}
				customLevels[key].activity = activity;
			}
		}

        public ICustomLevel GetItemByLevel(int level)
        {
            ICustomLevel item = null;
            customLevels.TryGetValue(level, out item);
			// Returns null for an unknown level and logs the error only when the editor loader is
			// not active.
			if (!EditorLoader.isActive && item == null)
			{
				Debug.LogError("GetItemByLevel error: not find level id=" + level + " in custom level dictionary !");
			}
            return item;
        }

        /// <summary>
        /// 修改自定义关卡里的三星值
        /// </summary>
		public void UpdateLevelListScore(ILevelList levelList)
		{
			for (int i = 0; i < levelList.levels.Count; i++)
			{
				/// 获取自定义关卡
				ILevel level = levelList.levels[i];
				ICustomLevel customLevel = null;
				// Level-list numbers are offset by one from this dictionary's keys: an entry with
				// levelNum 5 reads custom level 4. Thresholds are replaced only when the custom
				// level has exactly three.
				customLevels.TryGetValue(level.levelNum - 1, out customLevel);
				if (customLevel != null && customLevel.starThresholds.Count == 3)
				{
					level.starThresholds = customLevels[level.levelNum - 1].starThresholds;
				}
			}
		}
    }
}
