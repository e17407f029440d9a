/*
 * Stores gacha items grouped by theme (pool) id and keyed by item id, loaded from the "content"
 * array, and supports weighted picks on a base of 10000. GetGachaItemsByPoolID lazily builds and
 * caches each theme's ordered list. While doing so it gives each item a cumulative endPercent and
 * records the summed weight of the items marked first. GetGachItemByPercent and GetFirstGachItem
 * read that cache, and Update clears all four collections so the cache is rebuilt from the new
 * data. The other lookups scan the nested dictionaries or the flat list of all items.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Alsanor.Foundation.Json;
using Alsanor.Utils;
using shaco;


namespace Alsanor.Hex4
{
	public class GachaItemDic : IGachaItemDic, IUpdateable
	{
		private const int RATION_BASE = 10000;

        private Dictionary<int,List<IGachaItem>> _themeItemDic = new Dictionary<int, List<IGachaItem>>();
        private Dictionary<int, List<IGachaItem>> themeItemDic { get{ return _themeItemDic; } }

		private Dictionary<int, Dictionary<int, IGachaItem>> _gachaItemDic = new Dictionary<int, Dictionary<int, IGachaItem>>();
        private Dictionary<int,Dictionary<int, IGachaItem>> gachaItemDic { get{ return _gachaItemDic; } }

        private Dictionary<int, int> theme_rate_map = new Dictionary<int, int>();

		private List<IGachaItem> allGachaItems = new List<IGachaItem>();

		/// <summary>
		/// Logs and returns null when either the theme or the item id is missing.
		/// </summary>
		public IGachaItem GetGachaItemByID(int themeID,int id)
		{
			IGachaItem item = null;
			if (gachaItemDic.ContainsKey(themeID))
			{
				Dictionary<int, IGachaItem> theme_dic = gachaItemDic[themeID];
				if (theme_dic.ContainsKey(id))
				{
					item = theme_dic[id];
				}
				else
				{
                    shaco.Log.Error("GachaItemDic error: can't find gacha by id=" + id);
				}
			}
			else
			{
				shaco.Log.Error("GachaItemDic error: can't find gacha by theme id="+themeID);
			}
			return item;
		}

        /// <summary>
        /// Returns the first item whose cumulative endPercent reaches the given percent. Example:
        /// endPercents 2000, 7000 and 10000 with percent 6500 give the second item. A percent above
        /// the last endPercent gives null.
        /// </summary>
        public IGachaItem GetGachItemByPercent(int themeID, int percent)
        {
            List<IGachaItem> items = GetGachaItemsByPoolID(themeID);
            for (int i = 0; i < items.Count; i++)
            {
                IGachaItem item = items[i];
                if (item.endPercent >= percent)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// The first call fills theme_rate_map for the theme before it is read. Example: first-item
        /// weights 100 and 300 make the rate 400; a draw of 250 passes 100, then lands under 400,
        /// so the second item is returned. With no first items the rate is 0, nothing satisfies
        /// percent &lt; total, and null is returned.
        /// </summary>
        public IGachaItem GetFirstGachItem(int themeID)
        {
            if(!theme_rate_map.ContainsKey(themeID))
            {
                GetGachaItemsByPoolID(themeID);
            }
			int percent=  UnityEngine.Random.Range(0, theme_rate_map[themeID]);
            List<IGachaItem> items = GetGachaItemsByPoolID(themeID);
            int total_percent = 0;
			for (int i = 0; i < items.Count; i++)
            {
                IGachaItem item = items[i];
                if (item.isFirst)
                {
                    total_percent += item.percent;

                    if (percent < total_percent)
                    {
                        return item;
                    }

                }
            }
            return null;
        }


        public List<int> GetGachaItemIDsByPoolID(int themeID)
        {
			List<int> ids = new List<int>();
            List<IGachaItem> items = GetGachaItemsByPoolID(themeID);
            for (int i = 0; i < items.Count; i++)
            {
                ids.Add(items[i].item_id);
            }
			return ids;
        }

        /// <summary>
        /// Unity's integer Range excludes the upper bound, so the result lies in 1..9999.
        /// </summary>
        public int GetRandomPercent()
        {
			return UnityEngine.Random.Range(1, RATION_BASE);
        }

        /// <summary>
        /// An unknown theme throws KeyNotFoundException at the gachaItemDic lookup. Items follow
        /// the dictionary's enumeration order. Example: weights 6000, 3000 and 2000 get endPercents
        /// 6000 and 9000; the third pushes the total to 11000 and is left out.
        /// </summary>
        public List<IGachaItem> GetGachaItemsByPoolID(int themeID)
        {
            if (themeItemDic.ContainsKey(themeID))
            {
                return themeItemDic[themeID];
            }

            int total_percent = 0;
            int first_percent = 0;

            List<IGachaItem> items = new List<IGachaItem>();
            Dictionary<int, IGachaItem> theme_dic = gachaItemDic[themeID];
            foreach (var item in theme_dic.Values)
            {
                total_percent += item.percent;

				// The weight is added to the running total before this check, so an item with zero
				// or negative weight still shifts the endPercent of every later item.
				if (item.percent > 0 && total_percent <= RATION_BASE)
                {
                    item.endPercent = total_percent;
                    items.Add(item);

                    if (item.isFirst)
                    {
                        first_percent += item.percent;
                    }
                }
            }
            theme_rate_map[themeID] = first_percent;
            themeItemDic[themeID] = items;
            return themeItemDic[themeID];
        }


		public void Update (JSONNode data)
		{
			gachaItemDic.Clear();
			themeItemDic.Clear();
			theme_rate_map.Clear();
			allGachaItems.Clear();
			JSONArray array = data.GetCollection("content");
			foreach(var node in array)
			{	
				IGachaItem item = new GachaItem();
				item.Update(node);
				AddGachaItem(item);

				allGachaItems.Add(item);
			}
        }

		/// <summary>
		/// Returns the live list, which Update clears and refills.
		/// </summary>
		public List<IGachaItem> GetAllGachaItems()
		{
			return allGachaItems;
		}

        private void AddGachaItem(IGachaItem gachaItem)
        {
            int theme_id = gachaItem.theme_id;
            if (gachaItemDic.ContainsKey(theme_id))
            {
                Dictionary<int, IGachaItem> theme_dic = gachaItemDic[theme_id];
                // A duplicate item id within a theme replaces the earlier item here, but both
                // copies stay in allGachaItems.
                theme_dic[gachaItem.item_id] = gachaItem;
            }
            else
            {
                Dictionary<int, IGachaItem> theme_dic = new Dictionary<int, IGachaItem>();
                gachaItemDic[theme_id] = theme_dic;
                theme_dic[gachaItem.item_id] = gachaItem;
            }
        }

		/// <summary>
		/// Works on a new id list built by GetGachaItemIDsByPoolID, so the cached item list is not
		/// changed. Remove drops only the first occurrence of each excluded id and ignores ids that
		/// are not present.
		/// </summary>
		public List<int> GetGachaRandomItemsExclude(int themeID, List<int> excludeItems)
		{
			List<int> items = GetGachaItemIDsByPoolID(themeID);
			for (int i = 0;i < excludeItems.Count; i++)
			{
				items.Remove(excludeItems[i]);
			}
			items.Shuffle();
			return items;
		}

		/// <summary>
		/// Returns the theme of the first item found with this id, in dictionary order, or -1 when
		/// none matches.
		/// </summary>
		public int GetThemeIDByID(int id)
		{
			if (gachaItemDic == null)
			{
				return -1;
			}
			
			foreach (KeyValuePair<int, Dictionary<int, IGachaItem>> pair1 in gachaItemDic)
			{
				foreach (KeyValuePair<int, IGachaItem> pair2 in pair1.Value)
				{
					if (pair2.Value.item_id == id)
					{
						return pair2.Value.theme_id;
					}
				}
			}

			return -1;
		}


		public  List<int> GetAllGachaPoolID()
		{
            List<int> ids = new List<int>();
            ids.AddRange(gachaItemDic.Keys);
            return ids;
		}
	}
}
