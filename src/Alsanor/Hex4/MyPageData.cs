/*
 * Holds a player's personal page state: the current background, owned backgrounds, selected items,
 * lean avatar IDs, plus in-memory maps and a timer for the new-content tip. Update reads the
 * current background and three JSON-encoded int lists from string keys, and Export writes the same
 * four keys back. Those are the only persisted fields. Reward IDs, last-shown avatars, the item
 * maps and the tip counters live only in memory. UpdateAvatarItemMapOfBg must run after
 * selectItems is filled, because it groups those item IDs by avatar. The tip timer is started by
 * InitMypageTipData and checked by IsTiggerTip.
 */
using System.Collections;
using System.Collections.Generic;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
    public class MyPageData
    {
        //key
        private const string CURRENT_BG = "CURRENT_BG";
        private const string MP_BG_LIST = "MP_BG_LIST";
        private const string MP_ITEMS = "MP_ITEMS";
        private const string MP_LEAN_AVATAR = "MP_AVATAR_LEAN";

        //数值
        private const int PUZZLE_LIMIT = 5;
        /// <summary>
        /// Seconds, compared with the difference of two ConvertDateTimeInt values, so 1800 means
        /// the tip fires once more than 30 minutes have passed.
        /// </summary>
        private const int TIME_LIMIT = 1800;

        //First open
        private int lastTimeStamp;
        private int puzzleNum;
        private bool isInit;
        private bool isGotRecipeReward = false;
        /// <summary>
        /// Defaults to 1, which is also the first of the fixed background ids that GetBgThums
        /// appends.
        /// </summary>
        public int currentBGID = 1;

        private List<int> bgList = new List<int>();

        public List<int> selectItems = new List<int>();
        public List<int> leanAvatarIDs = new List<int>();

        //avater ---list<item>
        private Dictionary<int, List<int>> avatar_items_map = new Dictionary<int, List<int>>();

        //tip
        public int newBg;

        public int newItem;

        //bg ---item
        private Dictionary<int, List<int>> bg_items_map = new Dictionary<int, List<int>>();

        //avatar --reward
        private Dictionary<int, int> avatar_reward_map = new Dictionary<int, int>();

        private List<int> lastShowAvatars = new List<int>();


        public MyPageData()
        {
        }

        /// <summary>
        /// True while either the new-background counter or the new-item counter is positive;
        /// ClearNewTip zeroes both.
        /// </summary>
        public bool IsMypageHasNew()
        {
            if (newBg > 0 || newItem > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public void ClearNewTip()
        {
            newBg = 0;
            newItem = 0;
        }

        public void SetRewardID(int avatar_id, int id)
        {
            avatar_reward_map[avatar_id] = id;
        }

        /// <summary>
        /// Returns 0 when no reward was set for the avatar, so 0 stands for no reward.
        /// </summary>
        public int GetRewardID(int avatar_id)
        {
            if (avatar_reward_map.ContainsKey(avatar_id))
            {
                return avatar_reward_map[avatar_id];
            }
            else
                return 0;
        }

        public void SetRecipeRewardState(bool state)
        {
            isGotRecipeReward = state;
        }

        public bool GetRecipeRewardState()
        {
            return isGotRecipeReward;
        }

        public List<int> GetLastShowAvatars()
        {
            return lastShowAvatars;
        }

        /// <summary>
        /// Copies into the existing list rather than keeping the caller's list, so a reference from
        /// GetLastShowAvatars keeps tracking it. A null argument just empties it.
        /// </summary>
        public void SetLastShowAvatars(List<int> avatars) {
            lastShowAvatars.Clear();
            if (avatars != null)
            {
                lastShowAvatars.AddRange(avatars);
            }
        }

        /// <summary>
        /// Starts the tip timer once. The first call stamps the current time, zeroes the puzzle
        /// count and new-item counter, and returns true. Nothing in this class clears isInit, so
        /// later calls return false and change nothing.
        /// </summary>
        public bool InitMypageTipData()
        {
            if (isInit)
                return false;
            lastTimeStamp = DateTimeUtil.ConvertDateTimeInt(System.DateTime.Now);
            puzzleNum = 0;
            newItem = 0;
            isInit = true;
            return true;
        }

        /// <summary>
        /// Restarts both tip conditions with zero puzzles and a fresh timestamp; newItem and newBg
        /// are left as they are.
        /// </summary>
        public void ResetMypageTipData()
        {
            puzzleNum = 0;
            int currentTS = 0;

            currentTS = DateTimeUtil.ConvertDateTimeInt(System.DateTime.Now);

            lastTimeStamp = currentTS;
        }

        public int GetLastTimeStamp()
        {
            return lastTimeStamp;
        }

        public int GetPuzzleNum()
        {
            return puzzleNum;
        }

        public void AddPuzzleNum()
        {
            puzzleNum += 1;
        }

        /// <summary>
        /// Fires when five or more puzzles were counted, or when strictly more than TIME_LIMIT
        /// seconds passed since the last stamp. With a stamp of 1000, a time of 2801 gives 1801
        /// &gt; 1800 and returns true, while 2800 returns false.
        /// </summary>
        public bool IsTiggerTip()
        {
            if (puzzleNum >= PUZZLE_LIMIT)
                return true;
            int currentTS = 0;
            currentTS = DateTimeUtil.ConvertDateTimeInt(System.DateTime.Now);
            if (currentTS - lastTimeStamp > TIME_LIMIT)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// currentBGID comes from int.Parse, so a missing or non-numeric value throws before any
        /// list is touched. The three lists are replaced by the deserialized instances, so a
        /// reference taken earlier, such as from GetBgList, stops tracking the field. The reward
        /// map and last-shown avatars are only cleared here.
        /// </summary>
        public void Update(JSONNode data)
        {
            currentBGID = int.Parse(data.GetString(CURRENT_BG));
            bgList.Clear();
            selectItems.Clear();
            leanAvatarIDs.Clear();
            avatar_reward_map.Clear();
            lastShowAvatars.Clear();

            this.bgList = JSON.Deserialize<List<int>>(data.GetString(MP_BG_LIST));
            this.selectItems = JSON.Deserialize<List<int>>(data.GetString(MP_ITEMS));
            this.leanAvatarIDs = JSON.Deserialize<List<int>>(data.GetString(MP_LEAN_AVATAR));
        }

        /// <summary>
        /// Rebuilds avatar_items_map from selectItems. Each item ID is looked up in the dictionary
        /// and appended under its avatar's ID, in selectItems order. For example, items 10 and 12
        /// both belonging to avatar 3 give {3: [10, 12]}.
        /// </summary>
        public void UpdateAvatarItemMapOfBg(IAvatarItemDic avatarItemDic)
        {
            avatar_items_map.Clear();
            for (int i = 0; i < this.selectItems.Count; i++)
            {
                int id = this.selectItems[i];
                IAvatarItem item = avatarItemDic.GetAvatarItemByID(id);
                int avatarid = item.GetAvatarID();
                if (avatar_items_map.ContainsKey(avatarid))
                {
                    avatar_items_map[avatarid].Add(id);
                }
                else
                {
                    List<int> l = new List<int>();
                    l.Add(id);
                    avatar_items_map[avatarid] = l;
                }

            }
        }
        /// <summary>
        /// TryGetValue overwrites l with null when the avatar has no entry, so callers get null
        /// rather than the empty list.
        /// </summary>
        public List<int> GetAvatatItems(int avatar_id)
        {
            List<int> l = new List<int>();
            avatar_items_map.TryGetValue(avatar_id, out l);
            return l;
        }

        /// <summary>
        /// Writes the same four keys that Update reads. The lists become JSON strings and the
        /// background ID becomes decimal text.
        /// </summary>
        public IDictionary<string, string> Export()
        {
            Dictionary<string, string> out_put = new Dictionary<string, string>();
            out_put[CURRENT_BG] = currentBGID.ToString();
            out_put[MP_BG_LIST] = JSON.Serialize(bgList);
            out_put[MP_ITEMS] = JSON.Serialize(selectItems);
            out_put[MP_LEAN_AVATAR] = JSON.Serialize(leanAvatarIDs);
            return out_put;
        }

        /// <summary>
        /// A missing background yields a fresh empty list that is not stored in the map. A stored
        /// list is returned as is, so changes to it show in the map.
        /// </summary>
        public List<int> GetItemsOfbg(int bg_id)
        {
            if (bg_items_map.ContainsKey(bg_id))
            {
                return bg_items_map[bg_id];
            }
            else
            {
                return new List<int>();
            }
        }

        /// <summary>
        /// Stores the caller's list object itself.
        /// </summary>
        public void SetItemsOfBg(int bg_id, List<int> items)
        {
            bg_items_map[bg_id] = items;
        }

        public void AddBg(int id)
        {
            bgList.Add(id);
        }

        public List<int> GetBgList() {
            return bgList;
        }

        /// <summary>
        /// Builds id/icon pairs for owned backgrounds in bgList order using bgDic's icon_name, then
        /// appends five fixed entries with ids 1 to 5.
        /// </summary>
        public List<KeyValuePair<int, string>> GetBgThums(IMP_bgDic bgDic) { 
            List<KeyValuePair<int, string>> data = new List<KeyValuePair<int, string>>();
            for (int i = 0; i < bgList.Count; i++) { 
                int id = bgList[i];
                IMP_bg bg = bgDic.GetBgByID(id);
                KeyValuePair<int, string> kp = new KeyValuePair<int, string>(id, bg.icon_name);
                data.Add(kp);
            }
            //默认的背景
            KeyValuePair<int, string> kp1 = new KeyValuePair<int, string>(1, "mypge_bg_001");
            data.Add(kp1);
            KeyValuePair<int, string> kp2 = new KeyValuePair<int, string>(2, "mypge_bg_002");
            data.Add(kp2);
            KeyValuePair<int, string> kp3 = new KeyValuePair<int, string>(3, "mypge_bg_003");
            data.Add(kp3);
            KeyValuePair<int, string> kp4 = new KeyValuePair<int, string>(4, "mypge_bg_004");
            data.Add(kp4);
            KeyValuePair<int, string> kp5 = new KeyValuePair<int, string>(5, "mypge_bg_001");
            data.Add(kp5);
            return data;
        }
    }

}
