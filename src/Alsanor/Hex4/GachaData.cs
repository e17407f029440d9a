/*
 * Keeps a player's gacha state: the current pool ID, the item IDs collected in each pool (keyed by
 * the pool ID as a string), normal tickets, a credit value capped at 100, and special ticket
 * counts by ID. Update loads these from a JSONNode of string values, and Export writes the same
 * five keys back as strings, so one can rebuild what the other produced. Item queries merge all
 * pools, so an item counts as owned once it appears in any pool. AddGachaItemOfPool relies on this
 * to add each ID at most once across pools. HasNewItemInCurrentGachaPool reaches the shared
 * ModelInstance to compare against the configured items of the current pool.
 */
using System.Collections.Generic;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
    public class GachaData
    {
        public int gachaTicket;

        /// <summary>
        /// Pool ID used until Update replaces it with the CURRENT_SCHEME value.
        /// </summary>
        public int currentGachaPoolID = 1;
        //对应多张卡池
        public Dictionary<string, List<int>> pool_items = new Dictionary<string, List<int>>();

        public const int GACHA_CREDIT_MAX = 100;
        private int _gachaCredit;
        /// <summary>
        /// The setter clamps only from above: 130 is stored as 100, while 40 or a negative number
        /// is stored as given.
        /// </summary>
        public int gachaCredit
        {
            get
            {
                return _gachaCredit;
            }
            set
            {
                if (value > GACHA_CREDIT_MAX)
                {
                    _gachaCredit = GACHA_CREDIT_MAX;
                }
                else
                {
                    _gachaCredit = value;
                }
            }
        }



        /// <summary>
        /// True once any pool key exists, even if that pool's list is empty.
        /// </summary>
        public bool hasGachaData 
		{ 
			get
			{
				return pool_items.Count > 0;
			}
		}


        public Dictionary<int, int> specialGachaDic = new Dictionary<int, int>();

        public List<int> specialTicketOrder = new List<int>();

        //服务器上代码中对应的KEY
        private const string CURRENT_SCHEME = "CURRENT_SCHEME";
        private const string SCHEME_ITEMS_LIST = "SCHEME_ITEMS_LIST";
        private const string SCHEME_AVATAR_ITEMS_LIST = "SCHEME_AVATAR_ITEMS_LIST";
        private const string  GACAHA_TICKET = "GACAHA_TICKET";
        private const string GACHA_PROGRESS_BAR = "GACHA_PROGRESS_BAR";
        private const string SPECIAL_GACHA_TICKET = "SPECIAL_GACHA_TICKET";
   
        /// <summary>
        /// Every field read here is a string in the node, and numeric ones are trimmed and then
        /// parsed with int.Parse, which throws on text that is not an integer. Tickets and credit
        /// fall back to "0" when absent. specialGachaDic keeps its previous contents when
        /// SPECIAL_GACHA_TICKET is missing.
        /// </summary>
        public void Update(JSONNode data)
        {
            currentGachaPoolID = int.Parse(data.GetString(CURRENT_SCHEME, null).Trim());

            pool_items = JSON.Deserialize<Dictionary<string, List<int>>>(data.GetString(SCHEME_ITEMS_LIST, null));

            string ticketStr = data.GetString(GACAHA_TICKET,"0");
            gachaTicket = int.Parse(ticketStr.Trim());

            string creditStr = data.GetString(GACHA_PROGRESS_BAR, "0");
            // Assigning through the property applies the cap, so a stored 150 loads as 100.
            gachaCredit = int.Parse(creditStr.Trim());

            if (data.HasKey(SPECIAL_GACHA_TICKET))
            {
                specialGachaDic = JSON.Deserialize<Dictionary<int,int>>(data.GetString(SPECIAL_GACHA_TICKET, null));
            }
        }
         
        /// <summary>
        /// 所有的特殊卡片数量
        /// </summary>
        /// <value>The special ticket number.</value>
        public int specialTicketNum
        {
            // Sums the counts over all IDs, e.g. {3:2, 7:1} gives 3; zero entries left by
            // RemoveSpeicialTicke add nothing.
            get
            {
                int num = 0;

                foreach (var id in specialGachaDic.Keys)
                {
                    num += specialGachaDic[id];
                }
                return num;
            }
        }

        /// <summary>
        /// Returns the first ID in the dictionary's enumeration order that has a positive count, or
        /// 0 when none has one, so 0 means no usable special ticket.
        /// </summary>
        public int GetFirstSpecialTicke()
        {
            foreach (var id in specialGachaDic.Keys)
            {
                if (specialGachaDic[id] > 0)
                {
                    return id;
                }
            }
            return 0;
        }

        /// <summary>
        /// Adds num to the count for id and creates the entry when it is missing; num is added as
        /// given, so a negative value lowers the count.
        /// </summary>
        public void AddSpeiciTicket(int id, int num = 1)
        {
            if (specialGachaDic.ContainsKey(id))
            {
               int currentNum = specialGachaDic[id];
               specialGachaDic[id] = currentNum + num;
            }
            else 
            {
                specialGachaDic[id] = num;
            }
        }
        /// <summary>
        /// Subtracts with a floor of 0, e.g. a count of 2 minus 3 stores 0. An unknown id gets a
        /// new entry of 0, which GetFirstSpecialTicke then skips.
        /// </summary>
        public void RemoveSpeicialTicke(int id, int num = 1)
        {
           if (specialGachaDic.ContainsKey(id))
           {
               int currentNum = specialGachaDic[id];
               currentNum = currentNum - num;
               specialGachaDic[id] = currentNum <= 0 ? 0 : currentNum;
           }
           else
           {
              specialGachaDic[id] = 0;
		   }
        }

        /// <summary>
        /// Flattens all pools into one list of distinct IDs in first-seen order; the List.Contains
        /// check makes this quadratic in the number of items.
        /// </summary>
        public List<int> GetAllItems()
        {
            List<int> items = new List<int>();
            int itemID;

            foreach (var itemList in pool_items.Values)
            {
                for (int i = 0; i < itemList.Count; i++)
                {
                    itemID = itemList[i];
                    if (!items.Contains(itemID))
                    {
                        items.Add(itemID);
                    }
                }
            }
            return items;
        }

        /// <summary>
        /// Rebuilds the merged list on each call, so an item is new only if no pool holds it.
        /// </summary>
        public bool IsNewItem(int itemID)
        {
            List<int> items = GetAllItems();
            if (items.Contains(itemID))
            {
                return false;
            }
            return true;
        }
        //分布在各卡池中的包含重复道具的总数量
        public int GetAllItemNum()
        {
            // Unlike GetAllItems, duplicates count here: pools {"1":[5,6],"2":[6]} give 3, while
            // GetAllItems gives two distinct IDs.
            int allItemNum = 0;

            List<int> gachaItemsIds;
            foreach (var itemList in pool_items.Values)
            {
                gachaItemsIds = itemList;
                allItemNum += gachaItemsIds.Count;
            }
            return allItemNum;
        }
   
        /// <summary>
        /// Builds the string map that Update reads: integers as decimal text and both dictionaries
        /// as JSON, so special tickets are written even when Update found none.
        /// </summary>
        public IDictionary<string, string> Export()
        {
            Dictionary<string, string> user_poolItemDic = new Dictionary<string, string>();

            user_poolItemDic[CURRENT_SCHEME] = currentGachaPoolID.ToString();
            user_poolItemDic[SCHEME_ITEMS_LIST] = JSON.Serialize(pool_items, false, 1, ' ');
            user_poolItemDic[GACAHA_TICKET] = gachaTicket.ToString();
            user_poolItemDic[GACHA_PROGRESS_BAR] = gachaCredit.ToString();
            user_poolItemDic[SPECIAL_GACHA_TICKET] = JSON.Serialize(specialGachaDic, false, 1, ' ');
            return user_poolItemDic;
        }

        /// <summary>
        /// 向指定的卡池添加一个Item　
        /// </summary>
        /// <param name="itemID">Item I.</param>
        public void AddGachaItemOfPool(int poolID, int itemID)
        {
            // An item already in any pool is ignored, so this method never places the same ID in
            // two pools.
            List<int> poolItems = GetAllItems();
            if (poolItems.Contains(itemID))
            {
                return;
            }
            // Pool keys are decimal strings, matching the keys deserialized from
            // SCHEME_ITEMS_LIST.
            string key = poolID.ToString();
            if (pool_items.ContainsKey(key))
            {
                List<int> items = pool_items[key];

                if (items.Contains(itemID))
                {
                    //防错，理论不进这 一层
                }
                else
                {
                    items.Add(itemID);
                }
            }
            else
            {
				// The first item for a pool creates its list, which also makes hasGachaData true.
				List<int> items = new List<int>();
                items.Add(itemID);
                pool_items[key] = items;
            }
        }



        /// <summary>
        /// 指定的卡池是否有新的白名单
        /// </summary>
        /// <returns>如果返回　<c>true</c>.</returns>
        /// <param name="gachaItemsOfPool">Gacha items of pool.</param>
        public bool HasNewItemOfPool(List<IGachaItem> gachaItemsOfPool)
        {
            // True as soon as one configured item of the pool is missing from every owned pool; an
            // empty list gives false.
            List<int> items = GetAllItems();
            IGachaItem gachaItem = null;
            for (int i = 0; i < gachaItemsOfPool.Count; i++)
            {
                gachaItem = gachaItemsOfPool[i];

                if (!items.Contains(gachaItem.item_id))
                {
                    return true;
                }
            }
            return false;
        }

        public bool HasNewItemInCurrentGachaPool()
        {
            // Reads the pool ID from the singleton's user gachaData rather than from this object,
            // so the two agree only when this instance is that one.
            IGachaItemDic gachaItemDic = ModelInstance.Instance.gachaItemDic;
            List<IGachaItem> gachaItemsOfPool = gachaItemDic.GetGachaItemsByPoolID(ModelInstance.Instance.user.gachaData.currentGachaPoolID);
            return HasNewItemOfPool(gachaItemsOfPool);
        }
    }
}
