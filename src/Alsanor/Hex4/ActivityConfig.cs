/*
 * Keeps the game's server-driven activity settings and the per-activity map layouts. Update takes
 * a JSON array of activities and keeps those that pass the app-version and usable checks. It then
 * calls CheckActivity, which resets every flag to its default and re-derives the flags from each
 * stored activity whose time window contains the current local time. It finishes by copying the
 * active event map's level bounds into LevelType's static fields. UpdateMapData separately parses
 * map data into ActivityMapData objects keyed by activity id, and its jump-level check reads
 * eventMap and eventMapId left by the last CheckActivity. Several activity types are forwarded to
 * other components such as FirstCoinMultiple, FreeBuffActivity, missionConfigs and the user model.
 */
using System.Collections.Generic;
using System;
using Alsanor.Foundation.Json;
using UnityEngine;
using Newtonsoft.Json;

namespace Alsanor.Hex4
{
    /// <summary>
    /// All activity state is rebuilt from scratch on each Update or UpdateMapData call, so nothing
    /// here accumulates across refreshes unless a field is left out of the reset in CheckActivity.
    /// </summary>
    public class ActivityConfig : IActivityConfig, IUpdateable
    {
        /// <summary>
        /// Map data keyed by the JSON "activity_id"; rebuilt by UpdateMapData, where a duplicate id
        /// makes Dictionary.Add throw ArgumentException.
        /// </summary>
        private Dictionary<int, ActivityMapData> _activityMaps;

        /// <summary>
        /// Creates the collections up front so that lookups, CheckActivity and freeEnergyLevelPairs
        /// work on empty data before any server payload arrives.
        /// </summary>
        public ActivityConfig()
        {
            mFreeEnergyLevelPairs = new List<KeyValuePair<int, int>>();
            _activitys = new List<IActivity>();

            _activityMaps = new Dictionary<int, ActivityMapData>();
        }

        /// <summary>
        /// Returns null without logging when the activity type has no map data, and returns null
        /// with an error log when the popup id is absent. Keys are strings, and range conditions on
        /// serial levels are stored as the id followed by the parse day's date, so a plain id such
        /// as "3" will not find those entries.
        /// </summary>
        public ActivityMapData.PopupCondition GetPopupConditionInfo(int activityType, string popupID)
        {
            ActivityMapData.PopupCondition pc = null;
            Dictionary<string, ActivityMapData.PopupCondition> data = GetPopupConditionsInfo(activityType);
            if (data != null)
            {
                bool ret = data.TryGetValue(popupID, out pc);
                if (ret == false)
                {
                    Log.Error("ActiivtyConfig GetPopupConditionInfo error: can't get popup condtion by activity type=" + activityType + " popup id=" + popupID, string.Empty);
                }
            }
            return pc;
        }

        /// <summary>
        /// Returns the ActivityMapData's own dictionary instance, so changes made by a caller alter
        /// the stored map data; returns null for an unknown activity type.
        /// </summary>
        public Dictionary<string, ActivityMapData.PopupCondition> GetPopupConditionsInfo(int activityType)
        {
            Dictionary<string, ActivityMapData.PopupCondition> dic = null;
            ActivityMapData amd = null;
            bool ret = _activityMaps.TryGetValue(activityType, out amd);
            if (ret)
            {
                dic = amd.popupConditions;
            }
            return dic;
        }

        /// <summary>
        /// A null payload is ignored and the previous maps stay in place; otherwise all maps are
        /// cleared first, so the result reflects only this payload.
        /// </summary>
        public void UpdateMapData(JSONNode data)
        {
            if (data == null)
            {
                return;
            }
            _activityMaps.Clear();
            JSONArray mapDatasJson = data["activity_map"] as JSONArray;
            foreach (JSONNode mapJsonData in mapDatasJson)
            {
                int aid = mapJsonData["activity_id"].AsInt();
                ActivityMapData amd = new ActivityMapData();
                amd.ActivityID = aid;
                amd.StartLevelID = mapJsonData["start_level_id"].AsInt();
                amd.EndLevelID = mapJsonData["end_level_id"].AsInt();
                amd.LevelCountPerMap = mapJsonData["level_count_pre_map"].AsInt();
                // These flags are true only when the JSON integer is exactly 1; any other integer
                // gives false.
                amd.ShouldHidePuzzle = mapJsonData["should_hide_puzzle"].AsInt() == 1;
                amd.CanJumpLevel = mapJsonData["can_jump_level"].AsInt() == 1;
                // Popup conditions are optional; a map without them keeps an empty popupConditions
                // dictionary.
                if (mapJsonData.HasKey("popup_conditions"))
                {
                    JSONArray popupConditionJSONArray = mapJsonData["popup_conditions"] as JSONArray;
                    for (int i = 0; i < popupConditionJSONArray.Count; i++)
                    {
                        ActivityMapData.PopupCondition pc = new ActivityMapData.PopupCondition();
                        JSONNode popCondJson = popupConditionJSONArray[i];
                        // Without an "id", the array index becomes the popup id. This can equal an
                        // explicit id from another entry, and that duplicate key would make the
                        // later Add throw.
                        if (popCondJson.HasKey("id"))
                        {
                            pc.popupID = popCondJson.GetInt("id", 0);
                        }
                        else
                        {
                            pc.popupID = i;
                            Debug.LogError("ActvityConfig has no popupID,Event id is " + amd.ActivityID);
                        }
                        // Records whether at least one trigger condition was read, so entries with
                        // no usable condition can be reported.
                        bool ifRead = false;
                        if (popCondJson.HasKey("popup_picture"))
                        {
                            pc.popupPictureFileName = popCondJson.GetString("popup_picture", null);
                        }
                        if (popCondJson.HasKey("direct_popup_picture"))
                        {
                            pc.directPopupPictureFileName = popCondJson.GetString("direct_popup_picture", null);
                        }
                        // Condition types are OR-ed into a bit set, so one entry can carry
                        // several. For example, cleared_level_count 5 plus collection_stars_count
                        // 30 gives conditionType 1|4 = 5. A count of zero or less is treated as
                        // absent.
                        if (popCondJson.HasKey("cleared_level_count") && popCondJson.GetInt("cleared_level_count", 0) > 0)
                        {
                            pc.SetPopupConditionType(ActivityMapData.PopupCondition.ConditionType.ClearedLevelCount);
                            pc.clearedLevelCount = popCondJson.GetInt("cleared_level_count", 0);
                            ifRead = true;
                        }
                        // A range counts only when both min and max are positive; a positive min
                        // with a missing or non-positive max logs an error and sets no range bit.
                        if (popCondJson.HasKey("clear_level_id_range_min") && popCondJson.GetInt("clear_level_id_range_min", 0) > 0)
                        {
                            if (popCondJson.HasKey("clear_level_id_range_max") && popCondJson.GetInt("clear_level_id_range_max", 0) > 0)
                            {
                                pc.SetPopupConditionType(ActivityMapData.PopupCondition.ConditionType.CleardLevelIDRange);
                                pc.clearedLevelIDRangeMin = popCondJson.GetInt("clear_level_id_range_min", 0);
                                pc.clearedLevelIDRangeMax = popCondJson.GetInt("clear_level_id_range_max", 0);
                                ifRead = true;
                            }
                            else
                            {
                                Debug.LogError("ActivitConfig+JsonReader error: missing 'clear_level_id_range_max'");
                            }
                        }
                        if (popCondJson.HasKey("collection_stars_count") && popCondJson.GetInt("collection_stars_count", 0) > 0)
                        {
                            pc.SetPopupConditionType(ActivityMapData.PopupCondition.ConditionType.CollectionStarsCount);
                            pc.collectionStarsCount = popCondJson.GetInt("collection_stars_count", 0);
                            ifRead = true;
                        }
                        // The entry is still stored after this log, with conditionType left at
                        // None, so IsPopupConditionType returns false for every type.
                        if (ifRead == false)
                        {
                            Debug.LogError("ActivitConfig+JsonReader error: missing popup condition, Please check one of the fields containing 'cleared_level_id' or 'cleared_level_count' or 'collection_stars_count', activity id=" + aid);
                        }
                        // The four reward lists below all follow the same rule: entries are
                        // appended in array order and empty strings are skipped. The JSON keys
                        // must match the spellings used here exactly.
                        if (popCondJson.HasKey("reward_mails_id"))
                        {
                            JSONArray mailIdJSONArray = popCondJson["reward_mails_id"] as JSONArray;
                            for (int j = 0; j < mailIdJSONArray.Count; j++)
                            {
                                string rewardMailID = mailIdJSONArray[j].AsString();
                                if (!string.IsNullOrEmpty(rewardMailID))
                                {
                                    pc.rewardMailsID.Add(rewardMailID);
                                }
                            }
                        }
                        if (popCondJson.HasKey("frist_popup_picture"))
                        {
                            pc.firstPopupPictureFileName = popCondJson.GetString("frist_popup_picture", null);
                        }
                        if (popCondJson.HasKey("frist_reward_mails_id"))
                        {
                            JSONArray mailIdJSONArray = popCondJson["frist_reward_mails_id"] as JSONArray;
                            for (int j = 0; j < mailIdJSONArray.Count; j++)
                            {
                                string rewardMailID = mailIdJSONArray[j].AsString();
                                if (!string.IsNullOrEmpty(rewardMailID))
                                {
                                    pc.firstRewardMailsID.Add(rewardMailID);
                                }
                            }
                        }
                        if (popCondJson.HasKey("direct_popup_reward"))
                        {
                            JSONArray mailIdJSONArray = popCondJson["direct_popup_reward"] as JSONArray;
                            for (int j = 0; j < mailIdJSONArray.Count; j++)
                            {
                                string rewardMailID = mailIdJSONArray[j].AsString();
                                if (!string.IsNullOrEmpty(rewardMailID))
                                {
                                    pc.directPopupRewardID.Add(rewardMailID);
                                }
                            }
                        }
                        if (popCondJson.HasKey("first_direct_popup_reward"))
                        {
                            JSONArray mailIdJSONArray = popCondJson["first_direct_popup_reward"] as JSONArray;
                            for (int j = 0; j < mailIdJSONArray.Count; j++)
                            {
                                string rewardMailID = mailIdJSONArray[j].AsString();
                                if (!string.IsNullOrEmpty(rewardMailID))
                                {
                                    pc.firstdirectPopupRewardID.Add(rewardMailID);
                                }
                            }
                        }
                        // The popup id becomes the dictionary key; the extra semicolon is an empty
                        // statement.
                        string popupConditionStrKey = pc.popupID.ToString(); ;
                        // When the condition is a level-id range and the level just before the
                        // range start is a serial level, the key gets the local date in yyyy-MM-dd
                        // form. Such a key changes with the day the config was parsed, so the same
                        // popup produces a new key on each parsing day.
                        if (pc.IsPopupConditionType(ActivityMapData.PopupCondition.ConditionType.CleardLevelIDRange) && LevelType.IsSerialLevel(pc.clearedLevelIDRangeMin - 1))
                        {
                            popupConditionStrKey += System.DateTime.Now.ToString("yyyy-MM-dd");
                        }
                        amd.popupConditions.Add(popupConditionStrKey, pc);
                    }
                }
                // A second map with the same activity_id throws here.
                _activityMaps.Add(aid, amd);
            }
            // eventMap and eventMapId come from the most recent CheckActivity. If no event map is
            // active, eventJumpLevel keeps its previous value, because CheckActivity never resets
            // it.
            if (eventMap)
            {
                ActivityMapData amd = GetActivityMapDataByID(eventMapId);
                if (amd != null)
                {
                    eventJumpLevel = amd.CanJumpLevel;
                }
                else
                {
                    UnityEngine.Debug.LogError("ActivityConfig check evemt jump map error: can't get map data by event map id=" + eventMapId);
                }
            }
        }

        /// <summary>
        /// Each property below is reset and re-derived in CheckActivity unless noted otherwise; the
        /// private setters keep that method the only writer inside this class.
        /// </summary>
        public bool freeEnergy { get; private set; }

        public bool openOfficialRank { get; private set; }

        /// <summary>
        /// Reset to 1 in CheckActivity, while officialRankActivityId is not reset and keeps the
        /// value from the last OfficialRank activity seen.
        /// </summary>
        public int officialRankType { get; private set; }

        public int officialRankActivityId { get; private set; }

        /// <summary>
        /// Backing list is cleared in place by CheckActivity rather than replaced, so a caller
        /// holding this list sees the refreshed pairs.
        /// </summary>
        private List<KeyValuePair<int, int>> mFreeEnergyLevelPairs;

        /// <summary>
        /// Inclusive-looking level pairs parsed from the FreeEnergy arg, in the order they appear
        /// in the arg string.
        /// </summary>
        public List<KeyValuePair<int, int>> freeEnergyLevelPairs
        {
            get
            {
                return mFreeEnergyLevelPairs;
            }
            private set
            {
                mFreeEnergyLevelPairs = value;
            }
        }

        public bool discountCurrency { get; private set; }

        public bool discountEnergy { get; private set; }

        public bool discountCoin { get; private set; }

        public bool discountGacha { get; private set; }

        public bool discountRevive { get; private set; }

		public bool discountBuff { get; private set; }

		public bool discountSkill { get; private set; }

		public bool creditUp { get; private set; }

        /// <summary>
        /// Holds the activity type number of the active RateUp1000–RateUp5000 activity itself, or 0
        /// when none is active.
        /// </summary>
        public int rateUpAvatar { get; private set; }

        public int rateUpTheme { get; private set; }

        public bool dailyLogin { get; private set; }

        public bool isCallBackOldPlayer { get; private set; }

        public bool energyRecharge { get; private set; }

        public bool payUnlockMini { get; private set; }

        /// <summary>
        /// Avatar code from the ToysScoreUp arg after integer division by 1000.
        /// </summary>
        public int toysScoreUpAvatar { get; private set; }

        /// <summary>
        /// These two have public setters and are not touched by CheckActivity, so their values
        /// persist across refreshes.
        /// </summary>
        public bool toysScoreUp { get; set; }

        public bool themeScoreUp { get; set; }

        public float toysScoreUpRate { get; private set; }

        public int toysScoreupLevelMin { get; private set; }

        public int toysScoreupLevelMax { get; private set; }

        /// <summary>
        /// Defaults to 999999 when no FirstCoinDouble activity applies.
        /// </summary>
        public int coinDoubleLevel { get; private set; }

        public int coinDoubleAvatar { get; private set; }

        public int coinDoubleLevelMax { get; private set; }

        public int themeScoreUpLevel { get; private set; }

        public float themeScoreUpRate { get; private set; }

        public int themeScoreUpAvatar { get; private set; }

        public bool freeLuckyBonus { get; private set; }

        /// <summary>
        /// Set by Christmas, NewYear or DefaultEventMap; eventMapId selects the ActivityMapData
        /// used by _updateActivityMapData.
        /// </summary>
        public bool eventMap { get; private set; }

        public int eventMapId { get; private set; }

        /// <summary>
        /// outEventMapShop is derived as the opposite of eventMap at the moment the shop activity
        /// is processed, so it depends on activity order.
        /// </summary>
        public bool inEventMapShop { get; private set; }

        public bool outEventMapShop { get; private set; }

        public int eventShopEventID { get; private set; }

        public int eventShopEventnum { get; private set; }

        public string eventShopTipsKey { get; private set; }

        public bool eventLogin { get; private set; }

        public int eventLoginID { get; private set; }

        public string eventLoginMailID { get; private set; }

        public bool eventReplaceMusic { get; private set; }

        /// <summary>
        /// Written only by UpdateMapData from the event map's CanJumpLevel.
        /// </summary>
        public bool eventJumpLevel { get; private set; }

        public bool levelBindToAvatar { get; private set; }

        /// <summary>
        /// Deep-link settings from the DefaultLinkage arg; empty strings when that activity is
        /// inactive or its arg has the wrong shape.
        /// </summary>
        public string androidJumpScheme { get; private set; }
        public string androidPackageName { get; private set; }
        public string iosJumpScheme { get; private set; }
        public string appsflyerOneLinkUrl { get; private set; }


        public ItemTypeId eventShopCurrencyType { get; private set; }

        public bool isDiamondPackagesShopOpened { get; private set; }
        /// <summary>
        /// Not reset by CheckActivity, so it keeps the last shop end time after the shop closes;
        /// check isDiamondPackagesShopOpened first.
        /// </summary>
        public DateTime diamondPackagesShopEndTime { get; private set; }

        public int rewardLevelCanPlayedTimes { get; private set; }

        public int treasureRewardUpRatio { get; private set; }

        public bool isOpendFirstGoldBox { get; private set; }

        /// <summary>
        /// Looks the avatar up in NewYear_Data.newyear_lv_avatar directly, with no fallback, unlike
        /// GetAvatarByLevel.
        /// </summary>
        public List<int> GetLevelsByAvatar(int avatar)
        {
            return NewYear_Data.newyear_lv_avatar[avatar];
        }

        /// <summary>
        /// Linear scan over every avatar's level list; returns the first avatar, in key enumeration
        /// order, whose list contains the level, or 0 if none does.
        /// </summary>
        public int GetAvatarByLevel(int level)
        {
            foreach (int avatar in NewYear_Data.newyear_lv_avatar.Keys)
            {
                List<int> levels = NewYear_Data.newyear_lv_avatar[avatar];
                if (levels.Contains(level))
                {
                    return avatar;
                }
            }
            return 0; //others avatar
        }

        /// <summary>
        /// Recomputes all flags from _activitys. Each property is first reset so that an expired
        /// activity stops taking effect. Activities are then applied in list order, so a later
        /// activity overwrites an earlier one's values; for example, an active Christmas followed
        /// by NewYear leaves eventMapId at 23.
        /// </summary>
        public void CheckActivity()
        {
            freeEnergy = false;
            openOfficialRank = false;
            officialRankType = 1;
            mFreeEnergyLevelPairs.Clear();
            discountCurrency = false;
            discountEnergy = false;
            discountCoin = false;
            discountGacha = false;
            discountRevive = false;
			discountBuff = false;
			discountSkill = false;
			creditUp = false;
            rateUpAvatar = 0;
            rateUpTheme = 0;
            dailyLogin = false;
            energyRecharge = false;
            payUnlockMini = false;
            toysScoreUpAvatar = 0;
            toysScoreUpRate = 0;
            coinDoubleLevel = 999999;
            coinDoubleAvatar = 0;
            themeScoreUpLevel = 0;
            themeScoreUpRate = 0;
            themeScoreUpAvatar = 0;
            freeLuckyBonus = false;
            eventMap = false;
            eventMapId = 0;
            inEventMapShop = false;
            outEventMapShop = false;
            eventShopEventID = 0;
            eventShopEventnum = 0;
            eventShopTipsKey = string.Empty;
            eventShopCurrencyType = ItemTypeId.None;
            eventLogin = false;
            eventLoginID = 0;
            eventLoginMailID = "eventLogin";
            eventReplaceMusic = false;

            // Taken once so every activity is judged against the same instant; the window is
            // inclusive at both ends, because only start after now or end before now is skipped.
            DateTime now = DateTime.Now;
            toysScoreupLevelMax = 0;
            toysScoreupLevelMin = 0;
            coinDoubleLevelMax = 0;
            levelBindToAvatar = false;
            androidJumpScheme = string.Empty;
            androidPackageName = string.Empty;
            iosJumpScheme = string.Empty;
            appsflyerOneLinkUrl = string.Empty;
            rewardLevelCanPlayedTimes = 1;
            treasureRewardUpRatio = 1;
            isCallBackOldPlayer = false;
            isDiamondPackagesShopOpened = false;
            isOpendFirstGoldBox = false;
            // Only activities inside their time window reach the switch; types not listed in the
            // switch are ignored.
            foreach (IActivity activity in _activitys)
            {
                if (activity.start_time > now || activity.over_time < now)
                {
                    continue;
                }
                ActivityType type = (ActivityType)activity.type;
                switch (type)
                {
                    // The arg holds pairs separated by '|', each written as "a,b". For example,
                    // "1,10|20,30" yields (1,10) and (20,30). Parts without exactly two numbers
                    // are skipped, but freeEnergy is still set true for any non-empty arg.
                    case ActivityType.FreeEnergy:
                        if (!string.IsNullOrEmpty(activity.arg))
                        {
                            freeEnergy = true;
                            string[] lvpairs = activity.arg.Split('|');
                            foreach (var pair in lvpairs)
                            {
                                string[] levels = pair.Split(',');
                                if (levels.Length == 2)
                                {
                                    var lvpair = new KeyValuePair<int, int>(int.Parse(levels[0]), int.Parse(levels[1]));
                                    freeEnergyLevelPairs.Add(lvpair);
                                }
                            }
                        }
                        break;
                    // Expects "activityId,type". For example, "5,2" opens the official rank with
                    // id 5 and type 2; any other shape only logs.
                    case ActivityType.OfficialRank:
                        if (!string.IsNullOrEmpty(activity.arg))
                        {
                            string[] args = activity.arg.Split(',');
                            if (args != null && args.Length == 2)
                            {
                                openOfficialRank = true;
                                officialRankActivityId = args[0].ToInt(0);
                                officialRankType = args[1].ToInt(0);
                            }
                            else
                            {
                                UnityEngine.Debug.LogError("ActivityConfig check OfficialRank error: can't parse arg=" + activity.arg);
                            }
                        }
                        else
                        {
                            UnityEngine.Debug.LogError("ActivityConfig check OfficialRank error: missing arg");
                        }
                        break;
                    case ActivityType.DiscountCurrency:
                        discountCurrency = true;
                        break;
                    case ActivityType.DiscountEnergy:
                        discountEnergy = true;
                        break;
                    case ActivityType.DiscountCoin:
                        discountCoin = true;
                        break;
                    case ActivityType.DiscountGacha:
                        discountGacha = true;
                        break;
				    case ActivityType.GachaCreditUp:
					    creditUp = true;
					    break;
                    case ActivityType.DiscountRevive:
                        discountRevive = true;
                        break;
				    case ActivityType.DiscountBuff:
					    discountBuff = true;
					    break;
                    case ActivityType.DiscountSkill:
                        discountSkill = true;
                        break;
                    case ActivityType.DailyLogin:
                        dailyLogin = true;
                        break;
                    case ActivityType.EnergyRecharge:
                        energyRecharge = true;
                        break;
                    // Expects four fields: rate, avatar code, minimum level and maximum level. For
                    // example, "1.5,3000,10,40" gives rate 1.5, avatar 3, and levels 10 to 40.
                    // Invariant culture makes '.' the decimal point on every device locale. A
                    // different field count is ignored silently.
                    case ActivityType.ToysScoreUp:
                        if (!string.IsNullOrEmpty(activity.arg))
                        {
                            string[] pa = activity.arg.Split(',');
                            if (pa.Length == 4)
                            {
                                toysScoreUpRate = float.Parse(pa[0], System.Globalization.CultureInfo.InvariantCulture);
                                toysScoreUpAvatar = int.Parse(pa[1]) / 1000;
                                toysScoreupLevelMin = int.Parse(pa[2]);
                                toysScoreupLevelMax = int.Parse(pa[3]);
                            }
                        }
                        break;
                    case ActivityType.PayUnlockMini:
                        payUnlockMini = true;
                        break;
                    // Expects "level,avatarCode,levelMax". For example, "5,2000,30" gives level 5,
                    // avatar 2 and maximum level 30.
                    case ActivityType.FirstCoinDouble:
                        if (!string.IsNullOrEmpty(activity.arg))
                        {
                            string[] pa = activity.arg.Split(',');
                            if (pa.Length == 3)
                            {
                                coinDoubleLevel = int.Parse(pa[0]);
                                coinDoubleAvatar = int.Parse(pa[1]) / 1000;
                                coinDoubleLevelMax = int.Parse(pa[2]);
                            }
                        }
                        break;
                    case ActivityType.FirstCoinMultiple:
                        FirstCoinMultiple.UpdateFromServer(activity);
                        break;
                    case ActivityType.CallBackOldPlayer:
                        isCallBackOldPlayer = true;
                        break;
                    // The field order differs from ToysScoreUp: level, avatar code, rate. For
                    // example, "12,4000,2" gives level 12, avatar 4 and rate 2.
                    case ActivityType.ThemeScoreUp:
                        if (!string.IsNullOrEmpty(activity.arg))
                        {
                            string[] pa = activity.arg.Split(',');
                            if (pa.Length == 3)
                            {
                                themeScoreUpLevel = int.Parse(pa[0]);
                                themeScoreUpAvatar = int.Parse(pa[1]) / 1000;
                                themeScoreUpRate = float.Parse(pa[2], System.Globalization.CultureInfo.InvariantCulture);
                            }
                        }
                        break;
                    case ActivityType.FreeBuff:
                        FreeBuffActivity.UpdateFromServer(activity);
                        break;
                    case ActivityType.FreeLuckyBonus:
                        freeLuckyBonus = true;
                        break;
                    // Christmas uses fixed map and shop ids instead of reading them from the arg,
                    // and turns on the shop with EventDrop1 as its currency.
                    case ActivityType.Christmas:
                        eventMap = true;
                        eventMapId = 21;
                        inEventMapShop = true;
                        eventShopEventID = 21;
                        eventShopEventnum = 0;
                        eventShopCurrencyType = ItemTypeId.EventDrop1;
                        eventReplaceMusic = true;
                        break;
                    // Only the second comma field is used, and only when it is non-empty;
                    // otherwise the mail id stays at the "eventLogin" default.
                    case ActivityType.HalloweenLogin:
                        eventLogin = true;
                        eventLoginID = 20;
                        //定制邮件奖励
                        if (!string.IsNullOrEmpty(activity.arg))
                        {
                            string[] pa = activity.arg.Split(',');
                            if (pa.Length == 2)
                            {
                                if (!string.IsNullOrEmpty(pa[1]))
                                {
                                    eventLoginMailID = pa[1];
                                }
                            }
                        }
                        break;
                    case ActivityType.NewYear:
                        eventMap = true;
                        eventMapId = 23;
                        levelBindToAvatar = true;
                        break;
                    // This and RewardNumRateUp pass the activity unchanged to the same mission
                    // config handler.
                    case ActivityType.CheckMissionConfigActivityOpen:
                        ModelInstance.Instance.missionConfigs.UpdateFromServer(activity);
                        break;
                    case ActivityType.RewardNumRateUp:
                        ModelInstance.Instance.missionConfigs.UpdateFromServer(activity);
                        break;
                    // Records the end time and clears purchase history when this shop run has a
                    // different start time from the last one seen.
                    case ActivityType.DiamondPackagesShop:
                        isDiamondPackagesShopOpened = true;
                        diamondPackagesShopEndTime = activity.over_time;
                        CheckLimitBuyCountRefresh(activity.start_time);
                        break;
                    case ActivityType.FirstGoldBox:
                        isOpendFirstGoldBox = true;
                        break;
                    // A null arg gives 1; an empty string is not null and is passed to ToInt
                    // instead.
                    case ActivityType.TreasureChallengeTimes:
                        rewardLevelCanPlayedTimes = activity.arg == null ? 1 : activity.arg.ToInt(0);
                        break;
                    // A null arg gives 2, unlike the reset default of 1.
                    case ActivityType.TreasureRewardUp:
                        treasureRewardUpRatio = activity.arg == null ? 2 : activity.arg.ToInt(0);
                        break;
                    case ActivityType.RateUp1000:
                    case ActivityType.RateUp2000:
                    case ActivityType.RateUp3000:
                    case ActivityType.RateUp4000:
                    case ActivityType.RateUp5000:
                        rateUpAvatar = activity.type;
                        break;
                    // The arg is split on '|'. Three parts set android scheme, iOS scheme and
                    // link; a fourth part adds the package name. Any other count leaves the
                    // defaults.
                    case ActivityType.DefaultLinkage:
                        if (!string.IsNullOrEmpty(activity.arg))
                        {
                            string[] datas = activity.arg.Split('|');

                            if (datas.Length == 3)
                            {
                                androidJumpScheme = datas[0];
                                iosJumpScheme = datas[1];
                                appsflyerOneLinkUrl = datas[2];
                            }
                            else if (datas.Length == 4)
                            {
                                androidJumpScheme = datas[0];
                                iosJumpScheme = datas[1];
                                appsflyerOneLinkUrl = datas[2];
                                androidPackageName = datas[3];
                            }
                        }
                        break;
                    // Expects "mapId,x", and only the map id is used here. Because eventMap was
                    // just set to true, outEventMapShop becomes false.
                    case ActivityType.DefaultEventMap:
                        if (!string.IsNullOrEmpty(activity.arg))
                        {
                            string[] args = activity.arg.Split(',');
                            if (args != null && args.Length == 2)
                            {
                                eventMap = true;
                                outEventMapShop = !eventMap;
                                eventMapId = args[0].ToInt(0);
                                SetEventFlag(eventMapId);
                                // The user's day record is reset to -1 unless the stored official
                                // rank activity has an arg whose first number equals the new map
                                // id. For example, a stored "21,1" with map 23 triggers the reset.
                                // The new activity then becomes the stored one.
                                if (ModelInstance.Instance.user.GetCurrentOfficialRankActivity() == null || string.IsNullOrEmpty(ModelInstance.Instance.user.GetCurrentOfficialRankActivity().arg) || ModelInstance.Instance.user.GetCurrentOfficialRankActivity().arg.Split(',')[0].ToInt(0) != eventMapId)
                                {
                                    ModelInstance.Instance.user.officialRankDayrecord = -1;
                                }
                                ModelInstance.Instance.user.SetCurrentOfficialRankActivity(activity);
                            }
                            else
                            {
                                UnityEngine.Debug.LogError("ActivityConfig check DefaultEventMap error: can't parse arg=" + activity.arg);
                            }
                        }
                        else
                        {
                            UnityEngine.Debug.LogError("ActivityConfig check DefaultEventMap error: missing arg");
                        }
                        break;
                    // Accepts one to three comma fields: shop event id, then event count, then a
                    // tips key. outEventMapShop is true only if no earlier activity in the list
                    // turned on an event map.
                    case ActivityType.DefaultEventMapShop:
                        {
                            if (!string.IsNullOrEmpty(activity.arg))
                            {
                                string[] args = activity.arg.Split(',');
                                if (args != null && args.Length == 2)
                                {
                                    inEventMapShop = true;
                                    outEventMapShop = !eventMap;
                                    eventShopEventID = args[0].ToInt(0);
                                    eventShopEventnum = args[1].ToInt(0);
                                    eventShopCurrencyType = ItemTypeId.EventDrop1;
                                }
                                else if (args != null && args.Length == 1)
                                {
                                    inEventMapShop = true;
                                    outEventMapShop = !eventMap;
                                    eventShopEventID = args[0].ToInt(0);
                                    eventShopEventnum = 0;
                                    eventShopCurrencyType = ItemTypeId.EventDrop1;
                                }
                                else if (args != null && args.Length == 3)
                                {
                                    inEventMapShop = true;
                                    outEventMapShop = !eventMap;
                                    eventShopEventID = args[0].ToInt(0);
                                    eventShopEventnum = args[1].ToInt(0);
                                    eventShopTipsKey = args[2];
                                    eventShopCurrencyType = ItemTypeId.EventDrop1;
                                }
                                else
                                {
                                    UnityEngine.Debug.LogError("ActivityConfig check DefaultEventMapShop error: can't parse arg=" + activity.arg);
                                }
                            }
                            else
                            {
                                UnityEngine.Debug.LogError("ActivityConfig check DefaultEventMapShop error: missing arg");
                            }
                        }
                        break;
                    case ActivityType.RateUpThemes:
                        if (!string.IsNullOrEmpty(activity.arg))
                        {
                            rateUpTheme = activity.arg.ToInt(0);
                        }
                        break;
                }
            }
            // Runs after all activities are applied, so it uses the final eventMapId.
            _updateActivityMapData();
        }

        /// <summary>
        /// The map id is cast to ActivityType, so event map ids share their number space with
        /// activity types; only November2017 turns on music replacement.
        /// </summary>
        private void SetEventFlag(int eventMapID)
        {
            ActivityType acType = (ActivityType)eventMapID;
            switch (acType)
            {
                case ActivityType.November2017:
                    eventReplaceMusic = true;
                    break;
            }
        }

        /// <summary>
        /// Matches on the activity's type, not on an id. It returns the first stored activity of
        /// that type even if that activity is outside its time window, since _activitys is not
        /// filtered by time.
        /// </summary>
        public IActivity GetActivity(int activityID)
        {
            foreach (IActivity activity in _activitys)
            {
                if (activity.type == activityID)
                {
                    return activity;
                }
            }
            return null;
        }

        /// <summary>
        /// Reads the second comma field of the type 400 activity's arg; for example, "x,3" gives 3.
        /// A missing activity, missing arg, fewer than two fields or a negative value falls back to
        /// 1 with an error log.
        /// </summary>
        public int GetMaxShowMapCount()
        {
            var dailyBonusActivity = GetActivity(400);
            int value = -1;
            if (dailyBonusActivity != null && !string.IsNullOrEmpty(dailyBonusActivity.arg))
            {
                var args = dailyBonusActivity.arg.Split(',');
                if (args.Length >= 2)
                {
                    value = args[1].ToInt(0);
                }
            }
            if (value < 0)
            {
                Debug.LogError("The opened map count not set. We will set it as 1");
                value = 1;
            }
            return value;
        }

        /// <summary>
        /// Uses integer division on LevelType's current bounds. For example, start 100, max 159 and
        /// count 20 give 60/20 = 3. An EVENT_LEVEL_COUNT of 0 throws DivideByZeroException.
        /// </summary>
        public int GetMaxMapCount()
        {
            return (LevelType.EVENT_AREAR_MAX_LEVEL - LevelType.EVENT_AREAR_START_LEVEL + 1)/LevelType.EVENT_LEVEL_COUNT;
        }

        /// <summary>
        /// Computes maps × level count + start level. For example, 3 maps, count 20 and start 100
        /// give 160.
        /// </summary>
        public int GetMaxShowLevelIndex()
        {
            int maxMapCount = GetMaxShowMapCount();
            int value = maxMapCount >= 0 ? maxMapCount * LevelType.EVENT_LEVEL_COUNT + LevelType.EVENT_AREAR_START_LEVEL : -1;

            return value;
        }

        public ActivityMapData GetActivityMapDataByID(int activityID)
        {
            if (_activityMaps.ContainsKey(activityID))
            {
                return _activityMaps[activityID];
            }
            return null;
        }

        /// <summary>
        /// Reads eventMapId through the global ModelInstance service rather than this object's own
        /// property.
        /// </summary>
        public ActivityMapData GetCurrentActivityMapData()
        {
            return GetActivityMapDataByID(ModelInstance.Instance.acitivtyConfigService.eventMapId);
        }

        /// <summary>
        /// Compares numeric components from left to right and returns the first non-zero
        /// difference. For example, "1.10.0" against "1.9.3" gives 10 − 9 = 1. Versions with
        /// different part counts return -1, so "1.2" against "1.2.0" is treated as older. int.Parse
        /// throws on non-numeric parts.
        /// </summary>
        int CompareVersion(string[] verA, string[] verB)
        {
            int ret = 0;

            if (verA.Length != verB.Length)
            {
                return -1;
            }

            for (int i = 0; i < verA.Length; ++i)
            {
                ret = int.Parse(verA[i]) - int.Parse(verB[i]);
                if (ret != 0)
                {
                    return ret;
                }
            }
            return 0;
        }

        /// <summary>
        /// A null payload is ignored and the current activities stay in place; otherwise the list
        /// is rebuilt and CheckActivity recomputes every flag.
        /// </summary>
        public void Update(JSONNode data)
        {
            if (data == null)
            {
                return;
            }

            // The running app's version, split once for comparison against each activity's minVer.
            string[] selfVer = BuildEnvironmentConfig.current.appVersion.Split('.');

            _activitys.Clear();
            JSONArray jsonArr = data.AsCollection(null) as JSONArray;
            foreach (JSONNode jArr in jsonArr)
            {
                IActivity activity = new Activity();
                activity.Update(jArr);
                // An activity is kept only if it has a non-empty minVer, the app version is at
                // least that minVer, and usable is 1; activities without minVer are dropped.
                if (!string.IsNullOrEmpty(activity.minVer))
                {
                    string[] activeVersion = activity.minVer.Split('.');
                    if (CompareVersion(selfVer, activeVersion) >= 0)
                    {
                        if (activity.usable == 1)
                        {
                            _activitys.Add(activity);
                        }
                    }
                }
            }
            CheckActivity();
        }

        /// <summary>
        /// Purchase ids are cleared only when the shop's start time in ticks differs from the
        /// stored one, so repeated checks during the same run keep the recorded purchases.
        /// </summary>
        void CheckLimitBuyCountRefresh(DateTime startActivityTime)
        {
            var _user = ModelInstance.Instance.user;

            var prevShopStartTime = _user.prevDiamondPackagesShopStartTime;
            var thisShopStartTime = startActivityTime.Ticks;
            if (prevShopStartTime != thisShopStartTime)
            {
                _user.diamondPackagesBuyIDs.Clear();
                _user.prevDiamondPackagesShopStartTime = thisShopStartTime;
            }
        }

        /// <summary>
        /// Stores StartLevelID − 1 and EndLevelID − 1 as the event area bounds. For example, start
        /// 101, end 160 and count 20 become 100, 159 and 20. With no map data for eventMapId,
        /// including 0, LevelType keeps its previous values.
        /// </summary>
        void _updateActivityMapData()
        {
            ActivityMapData amd = GetActivityMapDataByID(eventMapId);
            if (amd != null)
            {

                LevelType.EVENT_AREAR_START_LEVEL = amd.StartLevelID - 1;
                LevelType.EVENT_AREAR_MAX_LEVEL = amd.EndLevelID - 1;
                LevelType.EVENT_LEVEL_COUNT = amd.LevelCountPerMap;
            }
        }

        /// <summary>
        /// Holds the version-eligible, usable activities from the last Update, including ones not
        /// yet started or already ended; CheckActivity applies the time filter on each call.
        /// </summary>
        IList<IActivity> _activitys;

        #region Json Class ActivityMapData
        /// <summary>
        /// Parsed layout and popup settings for one activity's map, built only by UpdateMapData.
        /// </summary>
        public class ActivityMapData
        {
            public int ActivityID;
            public int StartLevelID;
            public int EndLevelID;
            public int LevelCountPerMap;
            public bool ShouldHidePuzzle;
            public bool CanJumpLevel;

            /// <summary>
            /// Keyed by popup id as a string, with a date suffix for some range conditions; see
            /// UpdateMapData.
            /// </summary>
            public Dictionary<string, PopupCondition> popupConditions = new Dictionary<string, PopupCondition>();

            public class PopupCondition
            {
                // bit field.
                public enum ConditionType
                {
                    None = 0,
                    ClearedLevelCount = 1,
                    CleardLevelIDRange = 2,
                    CollectionStarsCount = 4
                }

                /// <summary>
                /// A value of -1 marks a field the parser did not fill.
                /// </summary>
                public int popupID = -1;
                public int clearedLevelID = -1;
                public int clearedLevelCount = -1;
                public int clearedLevelIDRangeMin = -1;
                public int clearedLevelIDRangeMax = -1;
                public int collectionStarsCount = -1;

                /// <summary>
                /// Bit set of ConditionType values combined by SetPopupConditionType.
                /// </summary>
                private int conditionType = 0;
                public string popupPictureFileName = string.Empty;
                public List<string> rewardMailsID = new List<string>();
                public bool isGetFirstReward = false;
                public string firstPopupPictureFileName = string.Empty;
                public List<string> firstRewardMailsID = new List<string>();
                public List<string> directPopupRewardID = new List<string>();
                public List<string> firstdirectPopupRewardID = new List<string>();
                public string directPopupPictureFileName = string.Empty;

                /// <summary>
                /// None clears every bit; any other type is OR-ed in, so types accumulate. For
                /// example, setting 1 and then 2 gives 3.
                /// </summary>
                public void SetPopupConditionType(ConditionType type)
                {
                    if (type == ConditionType.None)
                    {
                        conditionType = (int)type;
                    }
                    else
                    {
                        conditionType |= (int)type;
                    }
                }

                /// <summary>
                /// True if any bit of the given type is set; passing None always gives false, since
                /// x &amp; 0 is 0.
                /// </summary>
                public bool IsPopupConditionType(ConditionType type)
                {
                    return (conditionType & (int)type) != 0;
                }
            }
        }
        #endregion
    }
}
