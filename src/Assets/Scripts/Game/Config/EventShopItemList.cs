/*
 * Keeps the event shop items loaded from the "content" collection of a JSON node, keyed by item
 * id, and answers lookups by id or by event. Update replaces the whole set, and every lookup scans
 * the stored values.
 */
using System.Collections.Generic;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
    public class EventShopItemList : IEventShopItemList, IUpdateable
    {

        Dictionary<int, IEventShopItem> shopDic = new Dictionary<int, IEventShopItem>();

        public EventShopItemList()
        {
        }
        /// <summary>
        /// Scans the values instead of indexing the dictionary by key. Returns null when no item
        /// has the id, so callers must handle a miss.
        /// </summary>
        public IEventShopItem GetItemByID(int id)
        {
        
            foreach (var item in shopDic.Values)
            {
                if (item.id == id)
                    return item;
            }

            return null;
        }

        /// <summary>
        /// First collects the items that match both eventId and num. If none match, it falls back
        /// to every item of the event whatever its num. It returns an empty list only when the
        /// event has no items at all.
        /// </summary>
        public List<IEventShopItem> GetItemsByEventID(int eventId, int num)
        {
            var eventList = new List<IEventShopItem>();
            foreach (var item in shopDic.Values)
            {
                if(item.eventID == eventId && item.num == num)
                {
                    eventList.Add(item);
                }
            }
            if(eventList.Count == 0)
            {
                foreach (var item in shopDic.Values)
                {
                    if (item.eventID == eventId)
                    {
                        eventList.Add(item);
                    }
                }
            }
            return eventList;
        }

        public void Update(JSONNode data)
        {
            // The table is cleared first so items missing from the new data do not linger. If two
            // entries share an id, the later one overwrites the earlier.
            shopDic.Clear();
            var json = data.GetCollection("content", null);
            foreach (var j in json)
            {
                IEventShopItem item = new EventShopItem();
                item.Update(j);
                shopDic[item.id] = item;
            }
        }
    }
}
