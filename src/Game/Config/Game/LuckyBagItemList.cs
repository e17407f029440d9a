/*
 * Keeps lucky bag items loaded from the "content" collection of a JSON node, keyed by item id. One
 * bag id can cover many items.
 */
using System.Collections.Generic;
using Alsanor.Foundation.Json;
using UnityEngine;
using Pitaya;

namespace Alsanor.Hex4
{
    public class LuckyBagItemList : IUpdateable, ILuckyBagItemList
    {
        Dictionary<int, ILuckyBagItem> luckyBagDic = new Dictionary<int, ILuckyBagItem>();

        public LuckyBagItemList()
        {
            
        }

        /// <summary>
        /// Scans every item and collects those whose bagID matches, in dictionary enumeration
        /// order. It returns an empty list when none match.
        /// </summary>
        public List<ILuckyBagItem> GetLuckyBagsByID(int bagID)
        {
            List<ILuckyBagItem> list = new List<ILuckyBagItem>();
            foreach (var item in luckyBagDic)
            {
                if (item.Value.bagID == bagID)
                {
                    list.Add(item.Value);
                }
            }

            return list;
        }

        public void Update(JSONNode data)
        {
            // The table is cleared before reloading, and a repeated item id keeps only its last
            // entry.
            luckyBagDic.Clear();
            var config = data.GetCollection("content", null);
            foreach (var item in config)
            {
                ILuckyBagItem bag = new LuckyBagItem();
                bag.Update(item);
                luckyBagDic[bag.id] = bag;
            }
        }
    }
}
