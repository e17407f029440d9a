/*
 * Loads diamond shop packages from the "content" array into a list in the order given. A key
 * missing from an entry reads as 0. GetAllDiamondPackages wraps the live list read-only, so a
 * later Update shows through wrappers callers already hold.
 */
using System.Collections.Generic;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
    public class DiamondPackagesShopConfig : IDiamondPackagesShopConfig, IUpdateable
    {
        /// <summary>
        /// Cleared and refilled in place on each Update.
        /// </summary>
        public List<DiamondPackagedShopConfigInfo> _packagesInfo = new List<DiamondPackagedShopConfigInfo>();

        #region IUpdate Impliment

        public void Update(JSONNode data)
        {
            _packagesInfo.Clear();
            JSONArray collection = data.GetCollection("content", null);

            foreach (JSONNode item in collection)
            {
                DiamondPackagedShopConfigInfo info = new DiamondPackagedShopConfigInfo();
                info.bagID = item.GetInt("bag_id", 0);
                info.limitBuyCount = item.GetInt("item_limitednum", 0);
                info.priceDiamond = item.GetInt("price_diamond", 0);
                info.priceDiscount = item.GetInt("price_discount", 0);
                // Four reward slots are always added in item1..item4 order, with 0 for any missing
                // slot, so positions stay aligned.
                info.itemsRewardID.Add(item.GetInt("item1_reward_id", 0));
                info.itemsRewardID.Add(item.GetInt("item2_reward_id", 0));
                info.itemsRewardID.Add(item.GetInt("item3_reward_id", 0));
                info.itemsRewardID.Add(item.GetInt("item4_reward_id", 0));

                _packagesInfo.Add(info);

            }
        }

        #endregion


        public IList<DiamondPackagedShopConfigInfo> GetAllDiamondPackages()
        {
            return _packagesInfo.AsReadOnly();
        }


        #region Nested Types

        /// <summary>
        /// Plain data record for one package, filled field by field in Update.
        /// </summary>
        public class DiamondPackagedShopConfigInfo
        {
            public int bagID;
            public int limitBuyCount;
            public int priceDiamond;
            public int priceDiscount;
            public List<int> itemsRewardID = new List<int>();
        }

        #endregion

    }
}
