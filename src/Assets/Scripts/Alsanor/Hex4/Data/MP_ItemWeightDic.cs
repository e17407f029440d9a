/*
 * Maps item IDs to item-weight records, cleared and refilled from the "content" array on each
 * Update. The dictionary is also exposed directly, so changes callers make through itemWeightDic
 * last until the next Update.
 */
using System.Collections.Generic;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
    public class MP_ItemWeightDic:IUpdateable,IMP_ItemWeightDic
    {
        private Dictionary<int,IMP_ItemWeight> _itemWeightDic=new Dictionary<int, IMP_ItemWeight>();
        public MP_ItemWeightDic()
        {
        }


        #region IMP_ItemWeightDic impl
        public Dictionary<int, IMP_ItemWeight> itemWeightDic
        {
            get{ return _itemWeightDic;}
        }

        public IMP_ItemWeight GetItemWeight(int id)
        {
            // Throws KeyNotFoundException for an unknown ID.
            return itemWeightDic [id];
        }
        #endregion

        #region IUpdateable interface impl
        public void Update (Alsanor.Foundation.Json.JSONNode data)
        {
            itemWeightDic.Clear ();
            JSONArray content = data.GetCollection("content");
            foreach (JSONNode node in content) 
            {
                IMP_ItemWeight weight = new MP_ItemWeight ();
                weight.Update (node);
                itemWeightDic [weight.item_id] = weight;

            }
        }
        #endregion

    }
}
