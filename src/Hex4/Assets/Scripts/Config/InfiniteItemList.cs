/*
 * Maps item IDs to infinite-item entries parsed from "content". Update does not clear the map, so
 * entries from earlier loads stay unless an entry with the same ID replaces them.
 */
using System.Collections.Generic;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	public class InfiniteItemList : IUpdateable, IInfiniteItemList
	{
		private Dictionary<int, IInfiniteItem> _infiniteItemDic = new Dictionary<int, IInfiniteItem> ();
		
		#region IUpdateable implementation
		public void Update (JSONNode data)
		{

			JSONArray collection = data.GetCollection ("content", null);
			foreach (JSONNode item in collection) {
				IInfiniteItem infiniteItem = new InfiniteItem();
				infiniteItem.Update(item);
				_infiniteItemDic[infiniteItem.id] = infiniteItem;
			}

		}
		#endregion

        /// <summary>
        /// 根据物品ID查看所获得的物品时间
        /// </summary>
        /// <param name="id">物品ID</param>
        /// <returns>时间的分钟数</returns>
        public int GetInfiniteHeartMinutes(int id)
        {
            // Unknown IDs yield 0 minutes instead of throwing.
            if (_infiniteItemDic.ContainsKey(id))
            {
                return _infiniteItemDic[id].time;
            }
            return 0;
        }
	}
}
