/*
 * The activity settings: popup conditions per activity type, map data read from its own JSON node,
 * and the flags and numbers of the activities. It also offers lookups of an activity and its map
 * data by id, and the counts of maps and levels to show.
 */
using System;
using System.Collections.Generic;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	public interface IActivityConfig : IUpdateable
	{
		/// <summary>
		/// One popup condition of an activity type, found by its popup id.
		/// </summary>
		ActivityConfig.ActivityMapData.PopupCondition GetPopupConditionInfo(int activityType, string popupID);
		/// <summary>
		/// All popup conditions of an activity type, keyed by string.
		/// </summary>
		Dictionary<string, ActivityConfig.ActivityMapData.PopupCondition> GetPopupConditionsInfo(int activityType);
		/// <summary>
		/// Map data is read from a JSON node of its own.
		/// </summary>
		void UpdateMapData(JSONNode data);
		bool freeEnergy { get; }
		bool openOfficialRank { get; }
		int officialRankType { get; }
		int officialRankActivityId { get; }
		List<KeyValuePair<int, int>> freeEnergyLevelPairs { get; }
		bool discountCurrency { get; }
		bool discountEnergy { get; }
		bool discountCoin { get; }
		bool discountGacha { get; }
		bool discountRevive { get; }
		bool creditUp { get; }
		int rateUpAvatar { get; }
		int rateUpTheme { get; }
		bool dailyLogin { get; }
		bool isCallBackOldPlayer { get; }
		bool energyRecharge { get; }
		int toysScoreUpAvatar { get; }
		/// <summary>
		/// toysScoreUp and themeScoreUp are the only members that callers may also set.
		/// </summary>
		bool toysScoreUp { get; set; }
		bool themeScoreUp { get; set; }
		float toysScoreUpRate { get; }
		int toysScoreupLevelMin { get; }
		int toysScoreupLevelMax { get; }
		int coinDoubleLevel { get; }
		int coinDoubleAvatar { get; }
		int coinDoubleLevelMax { get; }
		int themeScoreUpLevel { get; }
		float themeScoreUpRate { get; }
		int themeScoreUpAvatar { get; }
		bool freeLuckyBonus { get; }
		bool eventMap { get; }
		int eventMapId { get; }
		bool inEventMapShop { get; }
		bool outEventMapShop { get; }
		int eventShopEventID { get; }
		int eventShopEventnum { get; }
		string eventShopTipsKey { get; }
		bool eventLogin { get; }
		string eventLoginMailID { get; }
		bool eventReplaceMusic { get; }
		bool eventJumpLevel { get; }
		bool levelBindToAvatar { get; }
		string androidJumpScheme { get; }
		string appsflyerOneLinkUrl { get; }
		ItemTypeId eventShopCurrencyType { get; }
		bool isDiamondPackagesShopOpened { get; }
		DateTime diamondPackagesShopEndTime { get; }
		int rewardLevelCanPlayedTimes { get; }
		int treasureRewardUpRatio { get; }
		bool isOpendFirstGoldBox { get; }
		int GetAvatarByLevel(int level);
		void CheckActivity();
		/// <summary>
		/// One activity by its id; GetActivityMapDataByID finds map data by the same id.
		/// </summary>
		IActivity GetActivity(int activityID);
		int GetMaxShowMapCount();
		int GetMaxMapCount();
		int GetMaxShowLevelIndex();
		ActivityConfig.ActivityMapData GetActivityMapDataByID(int activityID);
		/// <summary>
		/// The map data of the current activity.
		/// </summary>
		ActivityConfig.ActivityMapData GetCurrentActivityMapData();
	}
}
