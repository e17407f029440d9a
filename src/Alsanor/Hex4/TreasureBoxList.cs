/*
 * Groups treasure box entries by boxId and then by entry id, rebuilding both levels from the
 * "content" array on each Update. GetTreasure draws one entry from a box at random, weighted by
 * each entry's weight. It skips entries whose repeat_gain limit has already been reached according
 * to the caller's map of reward ID to times obtained.
 */
using System.Collections.Generic;
using UnityEngine;
using Alsanor.Foundation.Json;


namespace Alsanor.Hex4
{
    public class TreasureBoxList : IUpdateable, ITreasureBoxList
    {
        private Dictionary<int, Dictionary<int, ITreasureBox>> _treasureDic = new Dictionary<int, Dictionary<int, ITreasureBox>>();

        public TreasureBoxList()
        {
        }

        public Dictionary<int, Dictionary<int, ITreasureBox>> treasureDic
        {
            get { return _treasureDic; }
        }

        public ITreasureBox GetTreasure(int boxId,Dictionary<int,int> gotIdDic)
        {
            List<ITreasureBox> boxList = new List<ITreasureBox>();
            // Throws KeyNotFoundException when boxId was not loaded.
            Dictionary<int, ITreasureBox> dic = treasureDic[boxId];
            ITreasureBox itemBox = null;
            int gotCount = 0;
            int baseWeight = 0;
            foreach (int id in dic.Keys)
            {
                itemBox = dic[id];
                gotCount = 0;
                if (gotIdDic != null)
                {
                    // When the reward is absent from the map, TryGetValue leaves gotCount at 0, so
                    // the entry counts as never obtained.
                    gotIdDic.TryGetValue(itemBox.rewardId, out gotCount);
                }
                // A repeat_gain of zero or less means the entry has no limit and is always a
                // candidate.
                if (itemBox.repeat_gain > 0)
                {
                    if (gotCount < itemBox.repeat_gain)
                    {
                        boxList.Add(itemBox);
                        baseWeight += itemBox.weight;
                    }
                }
                else
                {
                    boxList.Add(itemBox);
                    baseWeight += itemBox.weight;
                }
            }
            // The int overload of Random.Range excludes the maximum, giving 0..baseWeight-1.
            // Example: weights 3, 5 and 2 give a total of 10; a rand of 4 passes the running sum 3
            // and stops at 8, so the second entry wins.
            int rand = Random.Range(0, baseWeight);
            baseWeight = 0;
            for (int i = 0; i < boxList.Count; i++)
            {
                itemBox = boxList[i];
                baseWeight += itemBox.weight;
                if (baseWeight > rand)
                {
                    break;
                }
            }

            // When no candidate exists the second loop does not run, and itemBox keeps the last
            // value the first loop assigned, or null if the box has no entries.
            return itemBox;
        }

        public void Update(JSONNode data)
        {
             // Clearing first means boxes from an earlier load do not survive a reload.
             treasureDic.Clear();
            JSONArray collection = data.GetCollection("content", null);

            foreach (JSONNode item in collection)
            {
                TreasureBoxConfig contentObject = new TreasureBoxConfig();
                contentObject.Update(item);
                InitTreasureDic(contentObject);
            }
        }


        private void InitTreasureDic(ITreasureBox treasureBox)
        {
            int boxId = treasureBox.boxId;

            // The inner dictionary is created the first time a boxId is seen. After that, an entry
            // with the same id replaces the earlier one.
            if (treasureDic.ContainsKey(treasureBox.boxId))
            {
                treasureDic[boxId][treasureBox.id] = treasureBox;
            }
            else
            {
                treasureDic[boxId] = new Dictionary<int, ITreasureBox>();
                treasureDic[boxId][treasureBox.id] = treasureBox;
            }
        }
    }
}
