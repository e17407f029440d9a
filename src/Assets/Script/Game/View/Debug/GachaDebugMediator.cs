/*
 * Debug simulation of gacha draws for one pool. OnGacha reads the pool id and draw count from the
 * view, runs that many draws, and writes each item id with its hit count, highest first, to a text
 * file. Alongside the normal random draw, it keeps a list of items not drawn yet, with cumulative
 * weights. Each draw adds points, and once the points reach TOTAL_POINT a guaranteed pick is made
 * from that list and the points reset to 0. allItemID and allPoint must stay index-aligned,
 * because a weight's position identifies its item.
 */
using UnityEngine;
using Alsanor.Strange.Mediators;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System;

namespace Alsanor.Hex4
{
    public class GachaDebugMediator : Mediator<IGachaDebugView>
    {
        [Inject]
        public IThemeLevelList themeLeveList { get; set; }

        [Inject]
        public IGachaItemDic gachaItemDic { get; set; }

        public override void OnRegister()
        {
            view.onGacha += OnGacha;
        }

        public override void OnRemove()
        {
            view.onGacha -= OnGacha;
        }

        private int TOTAL_POINT = 100;
        private Dictionary<int, int> item_num_map = new Dictionary<int, int>();
        private string fileName = "gacha_debug.txt";
        private int totalPoint;
        private List<int> allItemID;
        /// <summary>
        /// Cumulative endPercent values in the same order as allItemID; each entry is the upper
        /// bound of that item's range.
        /// </summary>
        private List<int> allPoint;

        private void ResetAllItems(int themeID)
        {
            List<IGachaItem> items = gachaItemDic.GetGachaItemsByPoolID(themeID);
            allPoint = new List<int>();
            allItemID = new List<int>();
            IGachaItem item = null;
            for (int i = 0; i < items.Count; i++)
            {
                item = items[i];
                allPoint.Add(item.endPercent);
                allItemID.Add(item.item_id);
            }
            totalPoint = 0;
        }

        private void OnGacha()
        {
            int themeID = view.themeID;
            int times = view.gachaTimes;
            item_num_map.Clear();

            List<int> itemIDs = gachaItemDic.GetGachaItemIDsByPoolID(themeID);
            for (int i = 0; i < itemIDs.Count; i++)
            {
                // Every pool item starts at 0, so items never drawn still appear in the output.
                item_num_map[itemIDs[i]] = 0;
            }

            ResetAllItems(themeID);

            for (int i = 0; i < times; i++)
            {
                GachaItem();
                CheckPoint();
            }

            List<KeyValuePair<int, int>> list = new List<KeyValuePair<int, int>>(item_num_map);
            list.Sort(delegate (KeyValuePair<int, int> s1, KeyValuePair<int, int> s2)
            {
                return s2.Value.CompareTo(s1.Value);
            });
            string content = string.Empty;
            foreach (KeyValuePair<int, int> pair in list)
            {
                content += pair.Key.ToString();
                content += "\t";
                content += pair.Value.ToString();
                content += "\n";
            }

            Write(content);
        }

        private void GachaItem()
        {
            IGachaItem item = gachaItemDic.GetGachItemByPercent(view.themeID, gachaItemDic.GetRandomPercent());
            int item_id = item.item_id;

            // An item already drawn earns oldItemPoint; a first-time item earns newItemPoint and
            // leaves the list of new items.
            if (!allItemID.Contains(item_id))
            {
                totalPoint += view.oldItemPoint;
            }
            else
            {
                totalPoint += view.newItemPoint;
                RemoveItem(item);
            }

            item_num_map[item_id]++;
        }

        private void RemoveItem(IGachaItem item)
        {
            int item_id = item.item_id;
            int index = allItemID.IndexOf(item_id);
            int beginPercent = item.percent;
            // allItem 与allPoint 同步，通过point能找到对应item
            try
            {
                // Shifting each later bound down by the item's own percent keeps the ranges
                // contiguous. E.g. bounds [10, 30, 60] minus the second item's percent of 20 give
                // [10, 10, 40], then [10, 40] after the removal.
                for (int i = index; i < allPoint.Count; i++)
                {
                    allPoint[i] -= beginPercent;
                }
                allPoint.RemoveAt(index);
                allItemID.RemoveAt(index);
            }
            catch (Exception)
            {
                Debug.Log(allPoint.ToString());
            }
        }

        private void CheckPoint()
        {
            if (totalPoint >= TOTAL_POINT)
            {
                try
                {
                    int count = allPoint.Count;
                    // When every item has been drawn, the list is refilled and one normal draw
                    // replaces the guaranteed pick, without resetting the points.
                    if (count == 0)
                    {
                        //刷新，防止越界异常
                        ResetAllItems(view.themeID);
                        GachaItem();
                        return;
                    }
                    int maxPercent = allPoint[count - 1];
                    // Unity's integer Range excludes the maximum, so with bounds [10, 40] the
                    // result is 1 to 39, and a result of 25 picks the second item.
                    int resultPercent = UnityEngine.Random.Range(1, maxPercent);
                    int index = 0;
                    for (index = 0; index < allPoint.Count; index++)
                    {
                        if (allPoint[index] >= resultPercent)
                        {
                            break;
                        }
                    }

                    int removeIndex = index;
                    int itemID = allItemID[removeIndex];
                    IGachaItem item = gachaItemDic.GetGachaItemByID(view.themeID, itemID);
                    int percent = item.percent;
                    item_num_map[item.item_id]++;
                    for (; index < allPoint.Count; index++)
                    {
                        allPoint[index] -= percent;
                    }
                    allPoint.RemoveAt(removeIndex);
                    allItemID.RemoveAt(removeIndex);
                    totalPoint = 0;
                }
                catch (Exception)
                {
                    int maxPercent = allPoint[allPoint.Count - 1];
                    UnityEngine.Random.Range(1, maxPercent);
                }
            }
        }

        private void Write(string content)
        {
            // Deleting first leaves only this run in the file; the relative name resolves against
            // the working directory.
            if (File.Exists(fileName))
                File.Delete(fileName);
            using (FileStream fs = new FileStream(fileName, FileMode.OpenOrCreate))
            {
                lock (fs)
                {
                    if (!fs.CanWrite)
                    {
                        throw new System.Security.SecurityException("文件fileName=" + fileName + "是只读文件不能写入!");
                    }
                    byte[] bs = System.Text.Encoding.Default.GetBytes(content);
                    fs.Write(bs, 0, bs.Length);
                }
            }
        }
    }
}
