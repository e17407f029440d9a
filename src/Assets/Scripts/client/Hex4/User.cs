/*
 * Player state kept in one object and moved to and from JSON. ExportToNetwork builds on the base
 * class's node, ExportLocal adds device-only settings to it, and UpdateData and UpdateLocal read
 * the same keys back, each field through a helper that falls back to its current value.
 * Sub-objects write their own string pairs through Export and load through UpdatePart, which logs
 * their failures rather than rethrowing them. Coins and diamonds are split into free and bought
 * parts, and every change is returned as per-part deltas. Puzzle progress is also mirrored in
 * PlayerPrefs and merged in after a local load.
 */
using System;
using System.Collections.Generic;
using Alsanor.Foundation.Json;
using UnityEngine;

namespace Alsanor.Hex4
{
	/// <summary>
	/// The player: progress, currencies, energy, items, missions, mails and flags.
	/// ExportToNetwork/UpdateData hold what the server keeps, ExportLocal/UpdateLocal add what stays on the
	/// device. A key missing from the data, or one that cannot be read, keeps the value the user has.
	/// </summary>
	public class User : UserBase, IUser
	{
		#region keys
		/// <summary>
		/// These key strings name the fields in the saved JSON. ExportToNetwork and UpdateData must
		/// use the same constant for a field. Renaming a value makes older saves lose that field,
		/// which then keeps its current value on load.
		/// </summary>
		public const string LEVEL_STARS = "levelStars";
		public const string EVENT_LEVEL_STARS = "eventLevelStars";
		public const string TREASURE_LEVEL_STARS = "treasureLevelStars";
		public const string TREASURE_LEVEL_SCORE = "treasureLevelscore";
		public const string EVENT_SPECIAL_LEVEL_STARS = "eventSpecialLevelStars";
		public const string EVENT_SPECIAL_LEVEL_SCORE = "eventSpecialLevelscore";
		public const string LONG_CHALLENGE_LEVEL_STARS = "eventLongChallengeLevelStars";
		public const string LONG_CHALLENGE_LEVEL_SCORE = "eventLongChallengeLevelScore";
		public const string SERIAL_LEVEL_STATE = "serialLevelState";
		public const string LONG_CHALLENGE_PROGRESS = "dicLongChallengeLevelProgress";
		public const string MAIN_LINE_LEVEL_REWARDED = "dicMainLineLevelRewarded";
		public const string REWARD_LEVEL_PLAYED = "listRewardLevelPlayed";
		public const string REWARD_LEVEL_REFRESH_TIME = "mapRewardLevelLastRefreshTime";
		public const string ACTIVITY_LEVEL_REFRESH_TIME = "lActivityLevelLastRefreshTime";
		public const string ACTIVITY_POPUP_IDS = "mapActivityPopupIDs";
		public const string LONG_CHALLENGE_POPUP_IDS = "mapLongChallengeLevelPopopIDs";
		public const string BLESS_OF_GOD_CORNER = "blessOfGodCornerProgress";
		public const string TREASURE_BOX_REWARDS = "treasureBoxRewards";
		public const string MAX_LOCK_LEVEL = "max_lock_level";
		public const string CURRENT_MAP_START_LEVEL = "currentMapStartLevel";

		public const string USER_NAME = "userName";
		public const string HEAD = "head";
		public const string CURRENT_BANNER = "currentBanner";
		public const string TOTAL_BANNERS = "totalBanners";
		public const string GIFT_HEADS = "giftHeads";
		public const string FLAGS = "flags";

		public const string COIN_FREE = "coinFree";
		public const string COIN_BUY = "coinBuy";
		public const string CURRENCY_FREE = "currencyFree";
		public const string CURRENCY_BUY = "currencyBuy";
		public const string FRIEND_POINT = "friendPoint";
		public const string FIRST_CURRENCY_DISCOUNT = "isFirstCurrencyDiscount";
		public const string RECEIVED_INITIAL_CURRENCY = "hasReceivedInitialCurrency";
		public const string RECEIVED_INITIAL_EXTRA_ENERGY = "hasReceivedInitialExtraEnergy";

		public const string ENERGY = "energy";
		public const string NEXT_ENERGY_AT = "nextEnergyAt";
		public const string LIVES = "lives";
		public const string NEXT_LIVE_AT = "nextLiveAt";
		public const string ADD_HEART_LIMIT = "add_heart_limit";
		public const string REVIVE_TIMES = "reviveTimes";
		public const string INFINITE_HEART_START = "infiniteHeartStart";
		public const string INFINITE_HEART_END = "infiniteHeartEnd";

		public const string BOOSTS = "boosts";
		public const string LUCKY_BONUS_DAY = "luckyBonusDay";
		public const string LUCKY_BAG_HAVE_GET = "luckyBagHaveGet";
		public const string DIAMOND_PACKAGES_BUY_IDS = "diamondPackagesBuyIDs";
		public const string DIAMOND_PACKAGES_SHOP_START = "prevDiamondPackagesShopStartTime";
		public const string EVENT_DROP_BOMB_SKILL_TIMES = "event_drop_bomb_skill_times";
		public const string OFFICIAL_RANK_DAY_RECORD = "officialRankDayrecord";
		public const string OFFICIAL_RANK_REWARD = "officialRankReward";
		public const string OFFICIAL_RANK_REWARDS_GOT = "officialRankRewardsGot";
		public const string CHECK_IN_COUNT = "checkInCount";
		public const string HAS_CHECK_IN_DAY = "hasCheckInDay";
		public const string CONTINOUS_LOGIN_DAY = "curContinousLoginDay";
		public const string FIRST_CONTINOUS_LOGIN = "isFirstContinousLogin";
		public const string SHOULD_SHOW_CALL_BACK = "shouldShowCallBack";
		public const string CALL_BACK_REWARDED_TIME = "callBackLastRewardedTime";

		public const string LOCAL_MAIL = "localMail";
		public const string NEW_USER_GOT_LOCAL_MAILS = "newUserGotLocalMails";

		public const string PUZZLE_PICS = "puzzlePics";
		public const string PUZZLE_NEW = "puzzleNew";
		public const string PUZZLE_AWARDS = "puzzleAwards";
		public const string PUZZLE_SHARED_PAGES = "puzzleSharedPages";
		public const string NEW_PIC_ID = "newPicId";

		public const string FRIEND_SEND_CD = "friend_send_cd";
		public const string FRIEND_REQUEST_CD = "friend_request_cd";
		public const string RECIEVE_HEART = "recieve_heart";
		public const string OFFICAL_ACOUNT_1 = "officalAcount1";
		public const string OFFICAL_ACOUNT_2 = "officalAcount2";
		public const string OFFICIAL_ACCOUTS = "officialAccouts";
		public const string HAS_LOGIN_FACEBOOK = "hasLoginFacebook";
		public const string TUTORIALS = "tutorials";
		public const string STORY_PLAYED = "storyPlayedData";
		public const string SAVE_VER = "saveVer";

		// kept on the device only
		public const string HAS_MUSIC = "hasMusic";
		public const string HAS_SOUND = "hasSound";
		public const string FULL_LIVES_NOTIFICATION = "hasFullLivesNotification";
		public const string REMINDER_NOTIFICATIONS = "hasReminderNotifications";
		public const string IS_FIRST_VISIT = "isFirstVisit";
		public const string LAST_MATCH_AT = "lastMatchAt";
		public const string POPUP_CHECK_IN_CONTINUE = "popupCheckInContinue";
		public const string VEDIO_AD_DATE_TIME = "lastVedioAdDateTime";
		public const string VEDIO_AD_TIMES = "lastVedioAdTimes";
		public const string VEDIO_AD_DATE_TIME_2 = "lastVedioAdDateTime_2";
		public const string VEDIO_AD_TIMES_2 = "lastVedioAdTimes_2";
		public const string VEDIO_AD_DATE_TIME_4 = "lastVedioAdDateTime_4";
		public const string VEDIO_AD_TIMES_4 = "lastVedioAdTimes_4";
		public const string DIAMOND_SHOP_FIRST_OPEN = "todayFirstOpenDiamondShopTime";

		// the puzzle part that SavePlayerPrefs keeps at once, lest a save still on its way is lost
		public const string PUZZLE_PLAYER_PREFS = "userPuzzle";
		#endregion

		// the currency changes that HandleCoin, HandleCurrency and ConsumeCoinAndCurrency hand back
		public const string CHANGE_COIN_FREE = "coin_free";
		public const string CHANGE_COIN_BUY = "coin_buy";
		public const string CHANGE_CURRENCY_FREE = "currency_free";
		public const string CHANGE_CURRENCY_BUY = "currency_buy";

		/// <summary>
		/// Four pictures make a page: CompletePages counts a page as complete once
		/// TotalPuzzlePicOfPage reaches this number.
		/// </summary>
		private const int PUZZLE_PICS_PER_PAGE = 4;
		/// <summary>
		/// Added to a book index to form that book's id in puzzleNew and the awards; IsPicId treats
		/// any id below it as a picture.
		/// </summary>
		private const int PUZZLE_BOOK_ID_BASE = 1000;
		/// <summary>
		/// Added to a page id to mark that page's completion. HasNewOfBook takes (id - 2000) / 10
		/// as the book of such an entry, so marker 2012 belongs to book 1.
		/// </summary>
		private const int PUZZLE_PAGE_ID_BASE = 2000;

		/// <summary>
		/// Readonly list that ReadInto refills in place, so the reference GetGiftHeadList hands out
		/// stays the live list across loads.
		/// </summary>
		private readonly List<int> _giftHeads = new List<int>();
		/// <summary>
		/// Bit set of UserFlag values; only SetFlag, which ORs bits in, and UpdateData change it.
		/// </summary>
		private int _flags;
		/// <summary>
		/// The unlimited-heart window is stored as DateTime.ToBinary values so it saves as longs,
		/// and 0 in _infiniteHeartEnd means there is no window.
		/// </summary>
		private long _infiniteHeartStart;
		private long _infiniteHeartEnd;
		/// <summary>
		/// Starts at -1, which matches no day of the year, so the first IsFirstLuckyBonus call
		/// returns true.
		/// </summary>
		private int _luckyBonusDay = -1;
		/// <summary>
		/// Kept for the session only, because neither export writes it.
		/// </summary>
		private IActivity _officialRankActivity;
		/// <summary>
		/// Dates of rank rewards already claimed; the list is readonly and ReadInto refills it in
		/// place.
		/// </summary>
		private readonly List<string> _officialRankRewardsGot = new List<string>();
		/// <summary>
		/// Maps box id to a map from reward id to times received; SetTreasureBoxReward adds to
		/// these counts.
		/// </summary>
		private Dictionary<int, Dictionary<int, int>> _treasureBoxRewards = new Dictionary<int, Dictionary<int, int>>();
		private List<int> _puzzlePics = new List<int>();
		private List<int> _puzzleAwards = new List<int>();
		private List<int> _puzzleSharedPages = new List<int>();

		/// <summary>
		/// Gives the collections empty values and sets the defaults a new player starts with. A
		/// later load replaces only the keys its data holds.
		/// </summary>
		public User()
		{
			treasureLevelStars = new Dictionary<int, int>();
			treasureLevelscore = new Dictionary<int, int>();
			eventSpecialLevelStars = new Dictionary<int, int>();
			eventSpecialLevelscore = new Dictionary<int, int>();
			eventLongChallengeLevelStars = new Dictionary<int, int>();
			eventLongChallengeLevelScore = new Dictionary<int, int>();
			serialLevelState = new Dictionary<string, Dictionary<int, bool>>();

			levelStars = new List<int>();
			eventLevelStars = new List<int>();
			dicLongChallengeLevelProgress = new Dictionary<string, int>();
			dicMainLineLevelRewarded = new Dictionary<int, string>();
			listRewardLevelPlayed = new Dictionary<int, int>();
			mapRewardLevelLastRefreshTime = new Dictionary<int, long>();
			mapActivityPopupIDs = new Dictionary<int, List<string>>();
			mapLongChallengeLevelPopopIDs = new Dictionary<int, List<string>>();
			blessOfGodCornerProgress = new Dictionary<int, DiceBuffDic.BlessOfGodCornerCharge>();
			scoreRankDic = new Dictionary<int, IDictionary<long, PlayerScore>>();

			userName = string.Empty;
			head = 1;
			currentBanner = string.Empty;
			totalBanners = new List<string>();
			isFirstCurrencyDiscount = true;

			boosts = new Dictionary<BoostType, BoostData>();
			// One BoostData per BoostType value, so boosts[type] finds an entry for each defined
			// type. UpdateData overwrites only the types the save holds.
			foreach (BoostType type in Enum.GetValues(typeof(BoostType)))
			{
				boosts[type] = new BoostData();
			}
			avatarData = new AvatarData();
			gachaData = new GachaData();
			miniLevelData = new MiniLevelData();
			myPageData = new MyPageData();
			bagpack = new Bagpack();

			missionData = new MissionData();
			eventShopData = new EventShopData();
			inviteReward = new InviteRewardData();
			luckyBagHaveGet = new List<int>();
			diamondPackagesBuyIDs = new List<int>();
			event_drop_bomb_skill_times = new Dictionary<int, int[]>();
			officialRankReward = string.Empty;

			localMail = new List<string>();
			newUserGotLocalMails = string.Empty;
			puzzleNew = new List<int>();

			allFriends = new List<FriendData>();
			inviteFriends = new List<FriendData>();
			friend_send_cd = new Dictionary<string, string>();
			friend_request_cd = new Dictionary<string, string>();
			recieve_heart = 1;
			officalAcount1 = string.Empty;
			officalAcount2 = string.Empty;
			officialAccouts = new List<string>();

			hasMusic = true;
			hasSound = true;
			hasFullLivesNotification = true;
			hasReminderNotifications = true;
			isFirstVisit = true;
			tutorials = new List<string>();
			storyPlayedData = new List<string>();
		}

		#region save and load

		/// <summary>
		/// Counts local exports and is written under SAVE_VER, so a load restores the counter and
		/// later exports keep counting from there.
		/// </summary>
		public long saveVer { get; private set; }

		/// <summary>Everything the device keeps; each call counts one more save.</summary>
		public JSONNode ExportLocal()
		{
			// Incremented before ExportToNetwork runs, so the node carries the new count. For
			// example, with saveVer 5 the export writes 6.
			saveVer++;
			// The server fields come first, and the device-only keys are appended to the same
			// node.
			JSONNode data = ExportToNetwork();

			data.Add(HAS_MUSIC, hasMusic);
			data.Add(HAS_SOUND, hasSound);
			data.Add(FULL_LIVES_NOTIFICATION, hasFullLivesNotification);
			data.Add(REMINDER_NOTIFICATIONS, hasReminderNotifications);
			data.Add(IS_FIRST_VISIT, isFirstVisit);
			data.Add(LAST_MATCH_AT, lastMatchAt);
			data.Add(POPUP_CHECK_IN_CONTINUE, popupCheckInContinue);
			data.Add(VEDIO_AD_DATE_TIME, lastVedioAdDateTime);
			data.Add(VEDIO_AD_TIMES, lastVedioAdTimes);
			data.Add(VEDIO_AD_DATE_TIME_2, lastVedioAdDateTime_2);
			data.Add(VEDIO_AD_TIMES_2, lastVedioAdTimes_2);
			data.Add(VEDIO_AD_DATE_TIME_4, lastVedioAdDateTime_4);
			data.Add(VEDIO_AD_TIMES_4, lastVedioAdTimes_4);
			data.Add(DIAMOND_SHOP_FIRST_OPEN, todayFirstOpenDiamondShopTime);
			return data;
		}

		/// <summary>Loads what ExportLocal wrote.</summary>
		public void UpdateLocal(JSONNode data)
		{
			// The shared fields load first and the device-only ones after, because a local save
			// holds everything a network save does and more.
			UpdateData(data);

			hasMusic = ReadBool(data, HAS_MUSIC, hasMusic);
			hasSound = ReadBool(data, HAS_SOUND, hasSound);
			hasFullLivesNotification = ReadBool(data, FULL_LIVES_NOTIFICATION, hasFullLivesNotification);
			hasReminderNotifications = ReadBool(data, REMINDER_NOTIFICATIONS, hasReminderNotifications);
			isFirstVisit = ReadBool(data, IS_FIRST_VISIT, isFirstVisit);
			lastMatchAt = ReadInt(data, LAST_MATCH_AT, lastMatchAt);
			popupCheckInContinue = ReadBool(data, POPUP_CHECK_IN_CONTINUE, popupCheckInContinue);
			lastVedioAdDateTime = ReadString(data, VEDIO_AD_DATE_TIME, lastVedioAdDateTime);
			lastVedioAdTimes = ReadInt(data, VEDIO_AD_TIMES, lastVedioAdTimes);
			lastVedioAdDateTime_2 = ReadString(data, VEDIO_AD_DATE_TIME_2, lastVedioAdDateTime_2);
			lastVedioAdTimes_2 = ReadInt(data, VEDIO_AD_TIMES_2, lastVedioAdTimes_2);
			lastVedioAdDateTime_4 = ReadString(data, VEDIO_AD_DATE_TIME_4, lastVedioAdDateTime_4);
			lastVedioAdTimes_4 = ReadInt(data, VEDIO_AD_TIMES_4, lastVedioAdTimes_4);
			todayFirstOpenDiamondShopTime = ReadLong(data, DIAMOND_SHOP_FIRST_OPEN, todayFirstOpenDiamondShopTime);

			// Taken after the load, so nextEnergyAtUnchange keeps the loaded time even when
			// nextEnergyAt moves later in the session. UpdateData alone does not set it.
			nextEnergyAtUnchange = nextEnergyAt;
			// Runs last so the PlayerPrefs pictures and awards are merged into the lists the save
			// just loaded, instead of being overwritten by them.
			LoadPuzzlePlayerPrefs();
		}

		/// <summary>What the server keeps of the user.</summary>
		public override JSONNode ExportToNetwork()
		{
			// base.ExportToNetwork supplies the node together with whatever the base class writes,
			// and the keys below are added to it.
			JSONNode data = base.ExportToNetwork();

			data.Add(LEVEL_STARS, levelStars);
			data.Add(EVENT_LEVEL_STARS, eventLevelStars);
			data.Add(TREASURE_LEVEL_STARS, treasureLevelStars);
			data.Add(TREASURE_LEVEL_SCORE, treasureLevelscore);
			data.Add(EVENT_SPECIAL_LEVEL_STARS, eventSpecialLevelStars);
			data.Add(EVENT_SPECIAL_LEVEL_SCORE, eventSpecialLevelscore);
			data.Add(LONG_CHALLENGE_LEVEL_STARS, eventLongChallengeLevelStars);
			data.Add(LONG_CHALLENGE_LEVEL_SCORE, eventLongChallengeLevelScore);
			data.Add(SERIAL_LEVEL_STATE, serialLevelState);
			data.Add(LONG_CHALLENGE_PROGRESS, dicLongChallengeLevelProgress);
			data.Add(MAIN_LINE_LEVEL_REWARDED, dicMainLineLevelRewarded);
			data.Add(REWARD_LEVEL_PLAYED, listRewardLevelPlayed);
			data.Add(REWARD_LEVEL_REFRESH_TIME, mapRewardLevelLastRefreshTime);
			data.Add(ACTIVITY_LEVEL_REFRESH_TIME, lActivityLevelLastRefreshTime);
			data.Add(ACTIVITY_POPUP_IDS, mapActivityPopupIDs);
			data.Add(LONG_CHALLENGE_POPUP_IDS, mapLongChallengeLevelPopopIDs);
			data.Add(BLESS_OF_GOD_CORNER, blessOfGodCornerProgress);
			data.Add(TREASURE_BOX_REWARDS, _treasureBoxRewards);
			data.Add(MAX_LOCK_LEVEL, max_lock_level);
			data.Add(CURRENT_MAP_START_LEVEL, currentMapStartLevel);

			data.Add(USER_NAME, userName);
			data.Add(HEAD, head);
			data.Add(CURRENT_BANNER, currentBanner);
			data.Add(TOTAL_BANNERS, totalBanners);
			data.Add(GIFT_HEADS, _giftHeads);
			data.Add(FLAGS, _flags);

			data.Add(COIN_FREE, coinFree);
			data.Add(COIN_BUY, coinBuy);
			data.Add(CURRENCY_FREE, currencyFree);
			data.Add(CURRENCY_BUY, currencyBuy);
			data.Add(FRIEND_POINT, friendPoint);
			data.Add(FIRST_CURRENCY_DISCOUNT, isFirstCurrencyDiscount);
			data.Add(RECEIVED_INITIAL_CURRENCY, hasReceivedInitialCurrency);
			data.Add(RECEIVED_INITIAL_EXTRA_ENERGY, hasReceivedInitialExtraEnergy);

			data.Add(ENERGY, energy);
			data.Add(NEXT_ENERGY_AT, nextEnergyAt);
			data.Add(LIVES, lives);
			data.Add(NEXT_LIVE_AT, nextLiveAt);
			data.Add(ADD_HEART_LIMIT, add_heart_limit);
			data.Add(REVIVE_TIMES, reviveTimes);
			// The heart window is written as the raw binary longs, not as readable dates.
			data.Add(INFINITE_HEART_START, _infiniteHeartStart);
			data.Add(INFINITE_HEART_END, _infiniteHeartEnd);

			// The whole map is written, so a load restores amount and amountPurchased. freeAmount
			// and useAmount carry JsonIgnore and are not saved.
			data.Add(BOOSTS, boosts);
			data.Add(LUCKY_BONUS_DAY, _luckyBonusDay);
			// Each sub-object returns string pairs, such as AvatarData writing its item map as a
			// JSON string. They are added as top-level keys, so their names must not clash with
			// User's own keys.
			AddAll(data, avatarData.Export());
			AddAll(data, gachaData.Export());
			AddAll(data, miniLevelData.Export());
			AddAll(data, myPageData.Export());
			AddAll(data, bagpack.Export());

			AddAll(data, missionData.Export());
			AddAll(data, eventShopData.Export());
			AddAll(data, inviteReward.Export());
			data.Add(LUCKY_BAG_HAVE_GET, luckyBagHaveGet);
			data.Add(DIAMOND_PACKAGES_BUY_IDS, diamondPackagesBuyIDs);
			data.Add(DIAMOND_PACKAGES_SHOP_START, prevDiamondPackagesShopStartTime);
			data.Add(EVENT_DROP_BOMB_SKILL_TIMES, event_drop_bomb_skill_times);
			data.Add(OFFICIAL_RANK_DAY_RECORD, officialRankDayrecord);
			data.Add(OFFICIAL_RANK_REWARD, officialRankReward);
			data.Add(OFFICIAL_RANK_REWARDS_GOT, _officialRankRewardsGot);
			data.Add(CHECK_IN_COUNT, checkInCount);
			data.Add(HAS_CHECK_IN_DAY, hasCheckInDay);
			data.Add(CONTINOUS_LOGIN_DAY, curContinousLoginDay);
			data.Add(FIRST_CONTINOUS_LOGIN, isFirstContinousLogin);
			data.Add(SHOULD_SHOW_CALL_BACK, shouldShowCallBack);
			data.Add(CALL_BACK_REWARDED_TIME, callBackLastRewardedTime);

			data.Add(LOCAL_MAIL, localMail);
			data.Add(NEW_USER_GOT_LOCAL_MAILS, newUserGotLocalMails);

			data.Add(PUZZLE_PICS, _puzzlePics);
			data.Add(PUZZLE_NEW, puzzleNew);
			data.Add(PUZZLE_AWARDS, _puzzleAwards);
			data.Add(PUZZLE_SHARED_PAGES, _puzzleSharedPages);
			data.Add(NEW_PIC_ID, newPicId);

			data.Add(FRIEND_SEND_CD, friend_send_cd);
			data.Add(FRIEND_REQUEST_CD, friend_request_cd);
			data.Add(RECIEVE_HEART, recieve_heart);
			data.Add(OFFICAL_ACOUNT_1, officalAcount1);
			data.Add(OFFICAL_ACOUNT_2, officalAcount2);
			data.Add(OFFICIAL_ACCOUTS, officialAccouts);
			data.Add(HAS_LOGIN_FACEBOOK, hasLoginFacebook);
			data.Add(TUTORIALS, tutorials);
			data.Add(STORY_PLAYED, storyPlayedData);
			// saveVer is in the network copy too, so UpdateData restores it from either kind of
			// save.
			data.Add(SAVE_VER, saveVer);
			return data;
		}

		/// <summary>Loads what ExportToNetwork wrote (the server's copy of the user).</summary>
		public void UpdateData(JSONNode data)
		{
			// A null node leaves every field as it is.
			if (data == null)
			{
				return;
			}
			// Collections are replaced by newly deserialized objects, so a reference a caller held
			// before the load still shows the old contents.
			levelScores = Read(data, LEVEL_SCORES, levelScores);
			eventLevelScores = Read(data, EVENT_LEVEL_SCORES, eventLevelScores);
			levelStars = Read(data, LEVEL_STARS, levelStars);
			eventLevelStars = Read(data, EVENT_LEVEL_STARS, eventLevelStars);
			treasureLevelStars = Read(data, TREASURE_LEVEL_STARS, treasureLevelStars);
			treasureLevelscore = Read(data, TREASURE_LEVEL_SCORE, treasureLevelscore);
			eventSpecialLevelStars = Read(data, EVENT_SPECIAL_LEVEL_STARS, eventSpecialLevelStars);
			eventSpecialLevelscore = Read(data, EVENT_SPECIAL_LEVEL_SCORE, eventSpecialLevelscore);
			eventLongChallengeLevelStars = Read(data, LONG_CHALLENGE_LEVEL_STARS, eventLongChallengeLevelStars);
			eventLongChallengeLevelScore = Read(data, LONG_CHALLENGE_LEVEL_SCORE, eventLongChallengeLevelScore);
			serialLevelState = Read(data, SERIAL_LEVEL_STATE, serialLevelState);
			dicLongChallengeLevelProgress = Read(data, LONG_CHALLENGE_PROGRESS, dicLongChallengeLevelProgress);
			dicMainLineLevelRewarded = Read(data, MAIN_LINE_LEVEL_REWARDED, dicMainLineLevelRewarded);
			listRewardLevelPlayed = Read(data, REWARD_LEVEL_PLAYED, listRewardLevelPlayed);
			mapRewardLevelLastRefreshTime = Read(data, REWARD_LEVEL_REFRESH_TIME, mapRewardLevelLastRefreshTime);
			lActivityLevelLastRefreshTime = ReadLong(data, ACTIVITY_LEVEL_REFRESH_TIME, lActivityLevelLastRefreshTime);
			mapActivityPopupIDs = Read(data, ACTIVITY_POPUP_IDS, mapActivityPopupIDs);
			mapLongChallengeLevelPopopIDs = Read(data, LONG_CHALLENGE_POPUP_IDS, mapLongChallengeLevelPopopIDs);
			blessOfGodCornerProgress = Read(data, BLESS_OF_GOD_CORNER, blessOfGodCornerProgress);
			_treasureBoxRewards = Read(data, TREASURE_BOX_REWARDS, _treasureBoxRewards);
			max_lock_level = ReadInt(data, MAX_LOCK_LEVEL, max_lock_level);
			currentMapStartLevel = ReadInt(data, CURRENT_MAP_START_LEVEL, currentMapStartLevel);

			userName = ReadString(data, USER_NAME, userName);
			head = ReadInt(data, HEAD, head);
			currentBanner = ReadString(data, CURRENT_BANNER, currentBanner);
			totalBanners = Read(data, TOTAL_BANNERS, totalBanners);
			// ReadInto refills the readonly list in place instead of replacing it.
			ReadInto(data, GIFT_HEADS, _giftHeads);
			_flags = ReadInt(data, FLAGS, _flags);

			coinFree = ReadInt(data, COIN_FREE, coinFree);
			coinBuy = ReadInt(data, COIN_BUY, coinBuy);
			currencyFree = ReadInt(data, CURRENCY_FREE, currencyFree);
			currencyBuy = ReadInt(data, CURRENCY_BUY, currencyBuy);
			// The displayed amounts are reset to the loaded totals, which drops any difference a
			// screen had set.
			showCoin = coin;
			showCurrency = currency;
			friendPoint = ReadInt(data, FRIEND_POINT, friendPoint);
			isFirstCurrencyDiscount = ReadBool(data, FIRST_CURRENCY_DISCOUNT, isFirstCurrencyDiscount);
			hasReceivedInitialCurrency = ReadBool(data, RECEIVED_INITIAL_CURRENCY, hasReceivedInitialCurrency);
			hasReceivedInitialExtraEnergy = ReadBool(data, RECEIVED_INITIAL_EXTRA_ENERGY, hasReceivedInitialExtraEnergy);

			energy = ReadInt(data, ENERGY, energy);
			nextEnergyAt = ReadInt(data, NEXT_ENERGY_AT, nextEnergyAt);
			lives = ReadInt(data, LIVES, lives);
			nextLiveAt = ReadInt(data, NEXT_LIVE_AT, nextLiveAt);
			add_heart_limit = ReadInt(data, ADD_HEART_LIMIT, add_heart_limit);
			reviveTimes = ReadInt(data, REVIVE_TIMES, reviveTimes);
			_infiniteHeartStart = ReadLong(data, INFINITE_HEART_START, _infiniteHeartStart);
			_infiniteHeartEnd = ReadLong(data, INFINITE_HEART_END, _infiniteHeartEnd);

			// Saved boosts are merged per type over the defaults. A type missing from the save
			// keeps its current BoostData, while a saved type replaces the whole object, so its
			// freeAmount and useAmount return to 0.
			Dictionary<BoostType, BoostData> savedBoosts = Read<Dictionary<BoostType, BoostData>>(data, BOOSTS, null);
			if (savedBoosts != null)
			{
				foreach (KeyValuePair<BoostType, BoostData> pair in savedBoosts)
				{
					boosts[pair.Key] = pair.Value;
				}
			}
			_luckyBonusDay = ReadInt(data, LUCKY_BONUS_DAY, _luckyBonusDay);
			// Each part's Update reads its own keys. A failure in one part is logged and the load
			// goes on with the next part.
			UpdatePart("avatar", data, avatarData.Update);
			UpdatePart("gacha", data, gachaData.Update);
			UpdatePart("mini level", data, miniLevelData.Update);
			UpdatePart("my page", data, myPageData.Update);
			UpdatePart("bagpack", data, bagpack.Update);

			UpdatePart("mission", data, missionData.Update);
			UpdatePart("event shop", data, eventShopData.Update);
			UpdatePart("invite reward", data, inviteReward.Update);
			luckyBagHaveGet = Read(data, LUCKY_BAG_HAVE_GET, luckyBagHaveGet);
			diamondPackagesBuyIDs = Read(data, DIAMOND_PACKAGES_BUY_IDS, diamondPackagesBuyIDs);
			prevDiamondPackagesShopStartTime = ReadLong(data, DIAMOND_PACKAGES_SHOP_START, prevDiamondPackagesShopStartTime);
			event_drop_bomb_skill_times = Read(data, EVENT_DROP_BOMB_SKILL_TIMES, event_drop_bomb_skill_times);
			officialRankDayrecord = ReadInt(data, OFFICIAL_RANK_DAY_RECORD, officialRankDayrecord);
			officialRankReward = ReadString(data, OFFICIAL_RANK_REWARD, officialRankReward);
			ReadInto(data, OFFICIAL_RANK_REWARDS_GOT, _officialRankRewardsGot);
			checkInCount = ReadInt(data, CHECK_IN_COUNT, checkInCount);
			hasCheckInDay = ReadBool(data, HAS_CHECK_IN_DAY, hasCheckInDay);
			curContinousLoginDay = ReadInt(data, CONTINOUS_LOGIN_DAY, curContinousLoginDay);
			isFirstContinousLogin = ReadBool(data, FIRST_CONTINOUS_LOGIN, isFirstContinousLogin);
			shouldShowCallBack = ReadBool(data, SHOULD_SHOW_CALL_BACK, shouldShowCallBack);
			callBackLastRewardedTime = ReadInt(data, CALL_BACK_REWARDED_TIME, callBackLastRewardedTime);

			localMail = Read(data, LOCAL_MAIL, localMail);
			newUserGotLocalMails = ReadString(data, NEW_USER_GOT_LOCAL_MAILS, newUserGotLocalMails);

			// The puzzle lists are taken from the save here, and UpdateLocal then merges the
			// PlayerPrefs copy on top of them.
			_puzzlePics = Read(data, PUZZLE_PICS, _puzzlePics);
			puzzleNew = Read(data, PUZZLE_NEW, puzzleNew);
			_puzzleAwards = Read(data, PUZZLE_AWARDS, _puzzleAwards);
			_puzzleSharedPages = Read(data, PUZZLE_SHARED_PAGES, _puzzleSharedPages);
			newPicId = ReadInt(data, NEW_PIC_ID, newPicId);

			friend_send_cd = Read(data, FRIEND_SEND_CD, friend_send_cd);
			friend_request_cd = Read(data, FRIEND_REQUEST_CD, friend_request_cd);
			recieve_heart = ReadInt(data, RECIEVE_HEART, recieve_heart);
			officalAcount1 = ReadString(data, OFFICAL_ACOUNT_1, officalAcount1);
			officalAcount2 = ReadString(data, OFFICAL_ACOUNT_2, officalAcount2);
			officialAccouts = Read(data, OFFICIAL_ACCOUTS, officialAccouts);
			hasLoginFacebook = ReadBool(data, HAS_LOGIN_FACEBOOK, hasLoginFacebook);
			tutorials = Read(data, TUTORIALS, tutorials);
			storyPlayedData = Read(data, STORY_PLAYED, storyPlayedData);
			saveVer = ReadLong(data, SAVE_VER, saveVer);
		}

		/// <summary>Keeps the puzzle progress in PlayerPrefs at once; UpdateLocal adds it back to what the save holds.</summary>
		public void SavePlayerPrefs()
		{
			// Only the pictures, the new markers, the awards and newPicId go to PlayerPrefs;
			// shared pages do not.
			JSONNode puzzle = JSON.Factory.CreateObjectAsNode();
			puzzle.Add(PUZZLE_PICS, _puzzlePics);
			puzzle.Add(PUZZLE_NEW, puzzleNew);
			puzzle.Add(PUZZLE_AWARDS, _puzzleAwards);
			puzzle.Add(NEW_PIC_ID, newPicId);
			// Stored as one JSON string under PUZZLE_PLAYER_PREFS, then written to disk at once
			// with PlayerPrefs.Save.
			PlayerPrefs.SetString(PUZZLE_PLAYER_PREFS, puzzle.ToString());
			PlayerPrefs.Save();
		}

		private void LoadPuzzlePlayerPrefs()
		{
			JSONNode puzzle = null;
			try
			{
				puzzle = JSON.Deserialize(PlayerPrefs.GetString(PUZZLE_PLAYER_PREFS, string.Empty));
			}
			catch (Exception e)
			{
				// A corrupt prefs entry is logged and leaves puzzle null, which ends the merge and
				// keeps the loaded save as it is.
				Log.Error("USER : puzzle data in PlayerPrefs corrupted", e.Message);
			}
			if (puzzle == null)
			{
				return;
			}
			// This merges rather than replaces: a picture only PlayerPrefs knows is added and also
			// marked new. For example, save 111, 112 and prefs 111, 113 give pictures 111, 112,
			// 113, with 113 added to puzzleNew.
			List<int> pics = Read(puzzle, PUZZLE_PICS, new List<int>());
			foreach (int picId in pics)
			{
				if (!_puzzlePics.Contains(picId))
				{
					_puzzlePics.Add(picId);
					AddOnce(puzzleNew, picId);
				}
			}
			// Awards are unioned. Stored new markers are not read back, so only the markers of
			// newly added pictures appear.
			foreach (int id in Read(puzzle, PUZZLE_AWARDS, new List<int>()))
			{
				AddOnce(_puzzleAwards, id);
			}
			// The prefs value of newPicId applies only when the loaded value is 0 or below.
			if (newPicId <= 0)
			{
				newPicId = ReadInt(puzzle, NEW_PIC_ID, 0);
			}
		}

		#endregion

		#region profile

		public string userName { get; set; }

		// the avatar the server shows to friends: the chosen head
		public string avatar
		{
			get { return head.ToString(); }
		}

		public int head { get; set; }

		public string currentBanner { get; set; }

		public List<string> totalBanners { get; private set; }

		public void AddGiftHead(int headId)
		{
			AddOnce(_giftHeads, headId);
		}

		public List<int> GetGiftHeadList()
		{
			// Returns the live list, so changes by the caller go straight into the user's data.
			return _giftHeads;
		}

		public void SetFlag(UserFlag flag)
		{
			// Bits only accumulate here: OR adds the flag's bits and nothing in this class clears
			// them. For example, flags 0b01 and SetFlag(0b10) give 0b11.
			_flags |= (int)flag;
		}

		public bool IsSetFlag(UserFlag flag)
		{
			// True when any bit of flag is set, so a combined flag value matches even when only
			// one of its bits is set.
			return (_flags & (int)flag) != 0;
		}

		#endregion

		#region currencies

		public int coin
		{
			// There is no setter; the total changes through the Handle and Consume methods or a
			// load.
			get { return coinFree + coinBuy; }
		}

		/// <summary>
		/// Private setters: only the currency methods below and UpdateData change the parts.
		/// </summary>
		public int coinFree { get; private set; }

		public int coinBuy { get; private set; }

		// diamonds
		public int currency
		{
			get { return currencyFree + currencyBuy; }
		}

		public int currencyFree { get; private set; }

		public int currencyBuy { get; private set; }

		// what the HUD shows; follows coin and currency unless a screen shows a price to come
		public int showCoin { get; set; }

		public int showCurrency { get; set; }

		/// <summary>
		/// Pays price diamonds and adds amount coins (bought ones when they cost diamonds) and subAmount free coins;
		/// a negative amount spends coins. Gives back the changes for the server's record.
		/// </summary>
		public IDictionary<string, int> HandleCoin(int price, int amount, int subAmount)
		{
			// Example: price 10, amount 500, subAmount 50 with 30 free diamonds records
			// currency_free -10, coin_buy +500 and coin_free +50. With price 0, the coins in
			// amount go to the free part, and its delta sums with subAmount's under coin_free.
			Dictionary<string, int> change = new Dictionary<string, int>();
			// With price 0, -0 changes nothing and Record drops the zero delta, so no currency key
			// appears.
			ChangeCurrency(-price, false, change);
			ChangeCoin(amount, price > 0, change);
			ChangeCoin(subAmount, false, change);
			return change;
		}

		/// <summary>Adds diamonds (bought ones when isBuy) or, with a negative amount, spends them.</summary>
		public IDictionary<string, int> HandleCurrency(int amount, bool isBuy = false)
		{
			Dictionary<string, int> change = new Dictionary<string, int>();
			ChangeCurrency(amount, isBuy, change);
			return change;
		}

		/// <summary>Applies the coin and diamond changes of the items chosen before a level (negative: spent).</summary>
		public IDictionary<string, int> ConsumeCoinAndCurrency(int coinChange, int currencyChange)
		{
			Dictionary<string, int> change = new Dictionary<string, int>();
			// Coins change before diamonds, and each records its own deltas. An overspend is
			// clamped at zero rather than refused, so the call always succeeds.
			ChangeCoin(coinChange, false, change);
			ChangeCurrency(currencyChange, false, change);
			return change;
		}

		// Gains go to the bought or the free part; spending takes the free part first.
		private void ChangeCoin(int amount, bool isBuy, Dictionary<string, int> change)
		{
			// Works on copies so the deltas can be taken against the old values before the new
			// ones are stored; showCoin then follows the new total.
			int free = coinFree;
			int buy = coinBuy;
			Split(amount, isBuy, ref free, ref buy);
			// Deltas are new minus old part values, so a clamped spend records what was actually
			// removed. For example, spending 100 from free 30 and bought 50 records coin_free -30
			// and coin_buy -50.
			Record(change, CHANGE_COIN_FREE, free - coinFree);
			Record(change, CHANGE_COIN_BUY, buy - coinBuy);
			coinFree = free;
			coinBuy = buy;
			showCoin = coin;
		}

		/// <summary>
		/// Same path as ChangeCoin, applied to the diamond parts and showCurrency.
		/// </summary>
		private void ChangeCurrency(int amount, bool isBuy, Dictionary<string, int> change)
		{
			int free = currencyFree;
			int buy = currencyBuy;
			Split(amount, isBuy, ref free, ref buy);
			Record(change, CHANGE_CURRENCY_FREE, free - currencyFree);
			Record(change, CHANGE_CURRENCY_BUY, buy - currencyBuy);
			currencyFree = free;
			currencyBuy = buy;
			showCurrency = currency;
		}

		/// <summary>
		/// A gain goes whole to one part. A cost takes the free part first and the rest from the
		/// bought part. For example, free 30, buy 50 and amount -40 give free 0, buy 40; amount
		/// -100 gives free 0, buy 0.
		/// </summary>
		private static void Split(int amount, bool isBuy, ref int free, ref int buy)
		{
			if (amount >= 0)
			{
				if (isBuy)
				{
					buy += amount;
				}
				else
				{
					free += amount;
				}
				return;
			}
			int cost = -amount;
			int fromFree = Math.Min(free, cost);
			free -= fromFree;
			// Clamping at 0 drops the overspent remainder instead of carrying it anywhere.
			buy = Math.Max(0, buy - (cost - fromFree));
		}

		private static void Record(Dictionary<string, int> change, string key, int delta)
		{
			// Zero deltas are skipped, so the returned map lists only the parts that changed, and
			// a repeated key adds up. For example, HandleCoin(0, 100, 20) records coin_free 120.
			if (delta == 0)
			{
				return;
			}
			int old;
			change.TryGetValue(key, out old);
			change[key] = old + delta;
		}

		public bool isFirstCurrencyDiscount { get; set; }

		public bool hasReceivedInitialCurrency { get; set; }

		public bool hasReceivedInitialExtraEnergy { get; set; }

		public int friendPoint { get; set; }

		#endregion

		#region energy and lives

		public int energy { get; set; }

		public int nextEnergyAt { get; set; }

		// nextEnergyAt as it was loaded: when the player last played before this session
		public int nextEnergyAtUnchange { get; private set; }

		public int lives { get; set; }

		public int nextLiveAt { get; set; }

		public int lastMatchAt { get; set; }

		public int add_heart_limit { get; set; }

		public int reviveTimes { get; set; }

		public bool HasInfiniteHeart()
		{
			// Both ends are compared as stored and the wall clock is not read. The window stays on
			// until SetInfiniteHeartStartDateTimeOrClear moves the start up to the end.
			return _infiniteHeartEnd != 0 && GetInfiniteHeartEndDateTime() > GetInfiniteHeartStartDateTime();
		}

		/// <summary>Starts unlimited hearts for the minutes, or lengthens the running ones.</summary>
		public void AddInfiniteHeartEndDateTime(int minutes)
		{
			if (!HasInfiniteHeart())
			{
				// A fresh window starts now, and an active one is lengthened from its end. For
				// example, 60 and then 30 minutes give 90 minutes in all.
				DateTime now = DateTime.Now;
				// ToBinary keeps the DateTimeKind with the ticks, so FromBinary restores a local
				// time.
				_infiniteHeartStart = now.ToBinary();
				_infiniteHeartEnd = now.AddMinutes(minutes).ToBinary();
			}
			else
			{
				_infiniteHeartEnd = GetInfiniteHeartEndDateTime().AddMinutes(minutes).ToBinary();
			}
		}

		public DateTime GetInfiniteHeartStartDateTime()
		{
			return DateTime.FromBinary(_infiniteHeartStart);
		}

		public DateTime GetInfiniteHeartEndDateTime()
		{
			return DateTime.FromBinary(_infiniteHeartEnd);
		}

		/// <summary>
		/// Moves the unlimited hearts' clock: by addMinutes while the game runs, to now when addMinutes is 0;
		/// once it reaches the end, the unlimited hearts are over.
		/// </summary>
		public void SetInfiniteHeartStartDateTimeOrClear(int addMinutes)
		{
			// Without a window there is nothing to move.
			if (_infiniteHeartEnd == 0)
			{
				return;
			}
			// A positive addMinutes advances the stored start, and zero or a negative value sets
			// it to now. For example, start 10:00, end 11:00 and addMinutes 30 give 10:30, while
			// addMinutes 60 reaches 11:00 and clears both fields.
			DateTime start = addMinutes > 0 ? GetInfiniteHeartStartDateTime().AddMinutes(addMinutes) : DateTime.Now;
			// Because the test is >=, a start exactly at the end clears the window.
			if (start >= GetInfiniteHeartEndDateTime())
			{
				// Zeroing both ends is what HasInfiniteHeart reads as no window.
				_infiniteHeartStart = 0;
				_infiniteHeartEnd = 0;
			}
			else
			{
				_infiniteHeartStart = start.ToBinary();
			}
		}

		#endregion

		#region levels

		public List<int> levelStars { get; private set; }

		public List<int> eventLevelStars { get; private set; }

		public int maxEventLevelIndex
		{
			// The number of event score entries, so one more than the highest event index that has
			// a score.
			get { return eventLevelScores.Count; }
		}

		// whether the last SetStars raised the level's stars
		public bool isStarsNew { get; private set; }

		public int newLevelIndex { get; set; }

		public int newLevelStars { get; set; }

		public int max_lock_level { get; set; }

		public int currentMapStartLevel { get; set; }

		/// <summary>Keeps the level's best score; true when score beats it.</summary>
		public bool SetScore(int levelIndex, int score)
		{
			switch (LevelType.GetLevelType(levelIndex))
			{
				case LevelType.TypeID.Activity:
					// Event levels are numbered from LevelType.EVENT_BASE_LEVEL, and their index
					// in the event lists is the offset from it. The star list is padded to that
					// index before the score is set.
					int eventIndex = levelIndex - LevelType.EVENT_BASE_LEVEL;
					EnsureEventStarEntry(eventIndex);
					return SetEventScore(eventIndex, score);
				case LevelType.TypeID.Treasure:
					return SetLevelDataBase(treasureLevelscore, levelIndex, score);
				case LevelType.TypeID.EventSpecial:
					return SetLevelDataBase(eventSpecialLevelscore, levelIndex, score);
				case LevelType.TypeID.LongChallenge:
					return SetLevelDataBase(eventLongChallengeLevelScore, levelIndex, score);
				case LevelType.TypeID.Normal:
					// A negative index is refused. EnsureStarEntry pads levelStars with zeros to
					// index + 1, so after scoring index 5 on a new user levelStars[5] exists.
					if (levelIndex < 0)
					{
						return false;
					}
					EnsureScoreEntry(levelIndex);
					EnsureStarEntry(levelIndex);
					// Only a strictly higher score replaces the stored one, so an equal score
					// returns false.
					if (score > levelScores[levelIndex])
					{
						levelScores[levelIndex] = score;
						return true;
					}
					return false;
				default:
					// serial, mini and test levels keep no score here
					return false;
			}
		}

		public int GetStars(int levelIndex)
		{
			switch (LevelType.GetLevelType(levelIndex))
			{
				case LevelType.TypeID.Activity:
					int eventIndex = levelIndex - LevelType.EVENT_BASE_LEVEL;
					// A negative or out-of-range index gives 0 stars instead of throwing.
					return eventIndex >= 0 && eventIndex < eventLevelStars.Count ? eventLevelStars[eventIndex] : 0;
				case LevelType.TypeID.Treasure:
					return GetLevelDataBase(treasureLevelStars, levelIndex);
				case LevelType.TypeID.EventSpecial:
					return GetLevelDataBase(eventSpecialLevelStars, levelIndex);
				case LevelType.TypeID.LongChallenge:
					return GetLevelDataBase(eventLongChallengeLevelStars, levelIndex);
				case LevelType.TypeID.Mini:
					// Mini levels keep their stars in MiniLevelData, and SetStars has no case for
					// them.
					return miniLevelData.GetLevelStarByLevel(levelIndex);
				case LevelType.TypeID.Normal:
					return levelIndex >= 0 && levelIndex < levelStars.Count ? levelStars[levelIndex] : 0;
				default:
					return 0;
			}
		}

		/// <summary>Keeps the level's most stars; true when stars beat them.</summary>
		public bool SetStars(int levelIndex, int stars)
		{
			// raised starts false, so any kind without a case below returns false and also clears
			// isStarsNew.
			bool raised = false;
			switch (LevelType.GetLevelType(levelIndex))
			{
				case LevelType.TypeID.Activity:
					int eventIndex = levelIndex - LevelType.EVENT_BASE_LEVEL;
					// EnsureEventStarEntry pads the star list to the index before
					// eventLevelStars[eventIndex] is read.
					EnsureEventScoreEntry(eventIndex);
					EnsureEventStarEntry(eventIndex);
					raised = stars > eventLevelStars[eventIndex];
					if (raised)
					{
						eventLevelStars[eventIndex] = stars;
					}
					break;
				case LevelType.TypeID.Treasure:
					raised = SetLevelDataBase(treasureLevelStars, levelIndex, stars);
					break;
				case LevelType.TypeID.EventSpecial:
					raised = SetLevelDataBase(eventSpecialLevelStars, levelIndex, stars);
					break;
				case LevelType.TypeID.LongChallenge:
					raised = SetLevelDataBase(eventLongChallengeLevelStars, levelIndex, stars);
					break;
				case LevelType.TypeID.Normal:
					// A negative normal index leaves raised false.
					if (levelIndex < 0)
					{
						break;
					}
					EnsureScoreEntry(levelIndex);
					EnsureStarEntry(levelIndex);
					raised = stars > levelStars[levelIndex];
					if (raised)
					{
						levelStars[levelIndex] = stars;
					}
					break;
			}
			// Overwritten on every call, so it tells only about the most recent SetStars.
			isStarsNew = raised;
			return raised;
		}

		/// <summary>Gives each played level the stars its score earns by the levels' current thresholds.</summary>
		public void EnsureStars(ILevelList levelList)
		{
			// Pads levelStars to the length of levelScores, so levelStars[levelIndex] below is in
			// range for any index that passes the score bounds check.
			EnsureStarEntry(levelScores.Count - 1);
			foreach (ILevel level in levelList.levels)
			{
				// Level numbers start at 1 and the lists at 0, so level 1 sits at index 0.
				int levelIndex = level.levelNum - 1;
				// Skips non-normal levels, indexes outside the score list and levels without a
				// positive score.
				if (LevelType.GetLevelType(levelIndex) != LevelType.TypeID.Normal
					|| levelIndex < 0 || levelIndex >= levelScores.Count || levelScores[levelIndex] <= 0)
				{
					continue;
				}
				// a finished level has at least one star
				int stars = Math.Max(1, level.GetStarsForScore(levelScores[levelIndex]));
				// Stars only rise. If the thresholds give 2 and 3 are stored, 3 stays; if 0 are
				// stored, 2 are set; a score meeting no threshold still gives 1.
				if (stars > levelStars[levelIndex])
				{
					levelStars[levelIndex] = stars;
				}
			}
		}

		private void EnsureStarEntry(int levelIndex)
		{
			// Pads with zeros up to index + 1 entries, and an index below 0 adds nothing.
			while (levelStars.Count < levelIndex + 1)
			{
				levelStars.Add(0);
			}
		}

		private void EnsureEventStarEntry(int eventIndex)
		{
			while (eventLevelStars.Count < eventIndex + 1)
			{
				eventLevelStars.Add(0);
			}
		}

		public Dictionary<string, Dictionary<int, bool>> GetSerialLevelDic()
		{
			// Returns the stored dictionary itself, while SetSerialLevelDic stores a copy.
			return serialLevelState;
		}

		public void SetSerialLevelDic(Dictionary<string, Dictionary<int, bool>> serialLevels)
		{
			// Each inner dictionary is copied too, so later changes to the caller's dictionaries
			// do not reach the stored state.
			serialLevelState = new Dictionary<string, Dictionary<int, bool>>();
			foreach (KeyValuePair<string, Dictionary<int, bool>> day in serialLevels)
			{
				serialLevelState[day.Key] = new Dictionary<int, bool>(day.Value);
			}
		}

		public Dictionary<string, int> dicLongChallengeLevelProgress { get; private set; }

		public Dictionary<int, string> dicMainLineLevelRewarded { get; private set; }

		public Dictionary<int, int> listRewardLevelPlayed { get; private set; }

		public int GetRewardLevelPlayedTimes(int levelId)
		{
			int times;
			// A level never played gives 0, the default that TryGetValue leaves.
			listRewardLevelPlayed.TryGetValue(levelId, out times);
			return times;
		}

		public Dictionary<int, long> mapRewardLevelLastRefreshTime { get; private set; }

		public long lActivityLevelLastRefreshTime { get; set; }

		public Dictionary<int, List<string>> mapActivityPopupIDs { get; private set; }

		public Dictionary<int, List<string>> mapLongChallengeLevelPopopIDs { get; private set; }

		public Dictionary<int, DiceBuffDic.BlessOfGodCornerCharge> blessOfGodCornerProgress { get; private set; }

		/// <summary>How often each reward came out of the treasure box; null before the first.</summary>
		public Dictionary<int, int> GetTreasureBoxRewards(int boxId)
		{
			Dictionary<int, int> rewards;
			// The inner map returned is the stored one, so changing it changes the user's data.
			_treasureBoxRewards.TryGetValue(boxId, out rewards);
			return rewards;
		}

		public void SetTreasureBoxReward(int boxId, int rewardId, int count)
		{
			Dictionary<int, int> rewards;
			if (!_treasureBoxRewards.TryGetValue(boxId, out rewards))
			{
				rewards = new Dictionary<int, int>();
				_treasureBoxRewards[boxId] = rewards;
			}
			int old;
			rewards.TryGetValue(rewardId, out old);
			// Counts add up: reward 7 added twice with count 1 gives 2.
			rewards[rewardId] = old + count;
		}

		// the score rank lists fetched this session, by level
		public Dictionary<int, IDictionary<long, PlayerScore>> scoreRankDic { get; private set; }

		#endregion

		#region boosts, items and avatars

		public Dictionary<BoostType, BoostData> boosts { get; private set; }

		public AvatarData avatarData { get; private set; }

		public GachaData gachaData { get; private set; }

		public MiniLevelData miniLevelData { get; private set; }

		public MyPageData myPageData { get; private set; }

		public Bagpack bagpack { get; private set; }

		// the lucky bonus is free once a day
		public bool IsFirstLuckyBonus(int dayOfYear)
		{
			// Only the day of the year is compared, so the same day number a year later reads as
			// already used.
			return _luckyBonusDay != dayOfYear;
		}

		public void SetFirstLuckyBonus(int dayOfYear)
		{
			_luckyBonusDay = dayOfYear;
		}

		#endregion

		#region missions, events and rewards

		public MissionData missionData { get; private set; }

		public EventShopData eventShopData { get; private set; }

		public InviteRewardData inviteReward { get; private set; }

		public List<int> luckyBagHaveGet { get; private set; }

		public List<int> diamondPackagesBuyIDs { get; private set; }

		public long prevDiamondPackagesShopStartTime { get; set; }

		public long todayFirstOpenDiamondShopTime { get; set; }

		// per event: gems dropped, bombs and skills used (the official rank's counts)
		public Dictionary<int, int[]> event_drop_bomb_skill_times { get; private set; }

		public void AddEventDropTimes(int eventId, int times)
		{
			// Drops use index 0 of the per-event array, bombs 1 and skills 2.
			AddEventTimes(eventId, 0, times);
		}

		public void AddEventBombTimes(int eventId, int times)
		{
			AddEventTimes(eventId, 1, times);
		}

		public void AddEventSkillTimes(int eventId, int times)
		{
			AddEventTimes(eventId, 2, times);
		}

		private void AddEventTimes(int eventId, int index, int times)
		{
			int[] counts;
			if (!event_drop_bomb_skill_times.TryGetValue(eventId, out counts))
			{
				// The first count for an event creates a zeroed array of three, one slot per kind.
				counts = new int[3];
				event_drop_bomb_skill_times[eventId] = counts;
			}
			// times may be any int, and a negative value lowers the count.
			counts[index] += times;
		}

		public IActivity GetCurrentOfficialRankActivity()
		{
			return _officialRankActivity;
		}

		public void SetCurrentOfficialRankActivity(IActivity activity)
		{
			_officialRankActivity = activity;
		}

		public int officialRankDayrecord { get; set; }

		// "mail tags&date" of a rank reward waiting for its day
		public string officialRankReward { get; private set; }

		public void AddOfficialRewardReady(string mailTags, string date)
		{
			// Stored as one string joined by '&', and a later call replaces any reward already
			// waiting.
			officialRankReward = mailTags + "&" + date;
		}

		public void RemoveOfficialRewardReady()
		{
			officialRankReward = string.Empty;
		}

		public void GetOfficialRankReward(string date)
		{
			// Each date is kept once. HaveGetOfficialRankReward checks the exact same string, so
			// both calls must use the same date format.
			AddOnce(_officialRankRewardsGot, date);
		}

		public bool HaveGetOfficialRankReward(string date)
		{
			return _officialRankRewardsGot.Contains(date);
		}

		public int checkInCount { get; set; }

		public bool hasCheckInDay { get; set; }

		public bool popupCheckInContinue { get; set; }

		public int curContinousLoginDay { get; set; }

		public bool isFirstContinousLogin { get; set; }

		public bool shouldShowCallBack { get; set; }

		public int callBackLastRewardedTime { get; set; }

		public string lastVedioAdDateTime { get; set; }

		public int lastVedioAdTimes { get; set; }

		public string lastVedioAdDateTime_2 { get; set; }

		public int lastVedioAdTimes_2 { get; set; }

		public string lastVedioAdDateTime_4 { get; set; }

		public int lastVedioAdTimes_4 { get; set; }

		#endregion

		#region mails

		// "key&receive time" or "key&receive time&amount"
		public List<string> localMail { get; private set; }

		public void AddLocalMail(string mailKey, int num = 0)
		{
			// The epoch time makes each id distinct per call. RemoveLocalMail must get the whole
			// composed string back and removes only the first equal entry.
			string mid = mailKey + "&" + Alsanor.ThreadSafe.Time.EpochTime();
			if (num > 0)
			{
				mid += "&" + num;
			}
			localMail.Add(mid);
		}

		public void RemoveLocalMail(string mid)
		{
			localMail.Remove(mid);
		}

		// "key;key;..." of the new-user mails already taken
		public string newUserGotLocalMails { get; set; }

		#endregion

		#region puzzle
		// A picture's id is book * 100 + page * 10 + picture (1..4), a page's id is book * 10 + page.
		// puzzleNew holds the pictures not yet shown and the pages (2000 + page) and books (1000 + book)
		// whose completion is not yet shown; the awards are those of completed pages and books not yet taken.

		public bool hasPuzzleNew
		{
			get { return puzzleNew.Count > 0; }
		}

		public List<int> puzzleNew { get; private set; }

		public int newPicId { get; set; }

		public void AddPuzzlePic(int picId)
		{
			// A picture already owned is not marked new again.
			if (AddOnce(_puzzlePics, picId))
			{
				AddOnce(puzzleNew, picId);
			}
		}

		public bool IsGetPuzzlePic(int picId)
		{
			return _puzzlePics.Contains(picId);
		}

		public bool IsGetPuzzlePic(int bookIndex, int pageIndex, int picIndex)
		{
			// For example, book 1, page 2 and picture 3 give id 123.
			return IsGetPuzzlePic(bookIndex * 100 + pageIndex * 10 + picIndex);
		}

		public List<int> GetPicListOfPage(int pageId)
		{
			// Integer division drops the picture digit: 123 / 10 = 12, the page id.
			List<int> pics = _puzzlePics.FindAll(picId => picId / 10 == pageId);
			pics.Sort();
			return pics;
		}

		public int TotalPuzzlePicOfPage(int pageId)
		{
			// Counts the same pictures as GetPicListOfPage, without sorting.
			return _puzzlePics.FindAll(picId => picId / 10 == pageId).Count;
		}

		public int TotalPuzzlePicOfBook(int bookIndex, int pageCount)
		{
			// picId / 100 is the book and picId / 10 % 10 the page, so only pages below pageCount
			// count. For example, 123 with bookIndex 1 and pageCount 2 is not counted.
			return _puzzlePics.FindAll(picId => picId / 100 == bookIndex && picId / 10 % 10 < pageCount).Count;
		}

		public bool HasPuzzleNew(int id)
		{
			return puzzleNew.Contains(id);
		}

		public void RemovePuzzleNew(int id)
		{
			puzzleNew.Remove(id);
		}

		public bool HasNewOfPage(int pageId)
		{
			// Matches a picture of the page still marked new, or the page's completion marker at
			// 2000 + page id. For example, page 12 matches 121 or 2012.
			return puzzleNew.Exists(id => IsPicId(id) && id / 10 == pageId) || puzzleNew.Contains(PUZZLE_PAGE_ID_BASE + pageId);
		}

		public bool HasNewOfBook(int bookIndex)
		{
			// For example, book 1 has something new when puzzleNew holds a picture such as 111, a
			// page marker such as 2012, or its own marker 1001.
			return puzzleNew.Exists(id => IsPicId(id) && id / 100 == bookIndex)
				|| puzzleNew.Exists(id => id >= PUZZLE_PAGE_ID_BASE && (id - PUZZLE_PAGE_ID_BASE) / 10 == bookIndex)
				|| puzzleNew.Contains(PUZZLE_BOOK_ID_BASE + bookIndex);
		}

		/// <summary>A page (2000 + page) or book (1000 + book) is complete: its award waits and its completion is new.</summary>
		public void AddPuzzleAward(int id)
		{
			// Both lists take the id once, so a second call for the same page or book adds
			// nothing.
			AddOnce(_puzzleAwards, id);
			AddOnce(puzzleNew, id);
		}

		public bool HasPuzzleAward(int id)
		{
			return _puzzleAwards.Contains(id);
		}

		public void RemovePuzzleAward(int id)
		{
			// Taking the award leaves the new marker in puzzleNew until RemovePuzzleNew is called.
			_puzzleAwards.Remove(id);
		}

		public bool IsPageShare(int pageId)
		{
			return _puzzleSharedPages.Contains(pageId);
		}

		public void SetPageShare(int pageId)
		{
			// Once shared, a page no longer counts toward HasSharePuzzleAward.
			AddOnce(_puzzleSharedPages, pageId);
		}

		// a complete page not yet shared gives an award for sharing
		public bool HasSharePuzzleAward()
		{
			// Walks the complete pages and stops at the first one not shared.
			foreach (int pageId in CompletePages())
			{
				if (!IsPageShare(pageId))
				{
					return true;
				}
			}
			return false;
		}

		public bool HasBookSharePuzzleAward(int bookIndex)
		{
			foreach (int pageId in CompletePages())
			{
				// pageId / 10 is the page's book, so page 12 belongs to book 1.
				if (pageId / 10 == bookIndex && !IsPageShare(pageId))
				{
					return true;
				}
			}
			return false;
		}

		private List<int> CompletePages()
		{
			List<int> pages = new List<int>();
			foreach (int picId in _puzzlePics)
			{
				int pageId = picId / 10;
				// A page enters the list once, when at least four of its pictures are owned. Pages
				// appear in the order their first picture appears in _puzzlePics.
				if (!pages.Contains(pageId) && TotalPuzzlePicOfPage(pageId) >= PUZZLE_PICS_PER_PAGE)
				{
					pages.Add(pageId);
				}
			}
			return pages;
		}

		private static bool IsPicId(int id)
		{
			// Any id below 1000 counts as a picture, which separates pictures from book markers
			// (1000+) and page markers (2000+).
			return id < PUZZLE_BOOK_ID_BASE;
		}

		#endregion

		#region social

		// the friends fetched this session
		public List<FriendData> allFriends { get; private set; }

		public List<FriendData> inviteFriends { get; private set; }

		// friend uid -> time a heart was last sent / asked for
		public Dictionary<string, string> friend_send_cd { get; private set; }

		public Dictionary<string, string> friend_request_cd { get; private set; }

		// 1: the player takes hearts from friends
		public int recieve_heart { get; private set; }

		public string officalAcount1 { get; set; }

		public string officalAcount2 { get; set; }

		public List<string> officialAccouts { get; private set; }

		public bool hasLoginFacebook { get; set; }

		#endregion

		#region settings, tutorials and story

		public bool hasMusic { get; set; }

		public bool hasSound { get; set; }

		/// <summary>
		/// There is no public setter: only the constructor and UpdateLocal change it.
		/// </summary>
		public bool hasFullLivesNotification { get; private set; }

		public bool hasReminderNotifications { get; private set; }

		public bool isFirstVisit { get; set; }

		public List<string> tutorials { get; private set; }

		public List<string> storyPlayedData { get; private set; }

		#endregion

		#region reading

		private static bool AddOnce<T>(List<T> list, T item)
		{
			// Returns whether the item was added, which lets AddPuzzlePic mark only newly owned
			// pictures as new.
			if (list.Contains(item))
			{
				return false;
			}
			list.Add(item);
			return true;
		}

		private static void AddAll(JSONNode data, IDictionary<string, string> part)
		{
			// The pairs of all parts share one flat set of keys in the node.
			foreach (KeyValuePair<string, string> pair in part)
			{
				data.Add(pair.Key, pair.Value);
			}
		}

		// A part (gacha, missions ...) that the data lacks or that cannot be read keeps what it has.
		private static void UpdatePart(string name, JSONNode data, Action<JSONNode> update)
		{
			try
			{
				update(data);
			}
			catch (KeyNotFoundException e)
			{
				// A missing key is logged at info level and any other failure at error level;
				// neither stops the load.
				Log.Info("USER : no " + name + " data (" + e.Message + ")");
			}
			catch (Exception e)
			{
				Log.Error("USER : could not read the " + name + " data", e.Message);
			}
		}

		private static T Read<T>(JSONNode data, string key, T fallback)
		{
			// A missing key returns the fallback without logging, and only present but unreadable
			// values are logged.
			JSONNode node = data.GetNode(key, null);
			if (node == null)
			{
				return fallback;
			}
			try
			{
				// The node is turned back into its string form and deserialized as T, and a null
				// result counts as a missing key.
				T value = JSON.Deserialize<T>(node.AsString());
				return value == null ? fallback : value;
			}
			catch (Exception e)
			{
				Log.Error("USER : could not read " + key, e.Message);
				return fallback;
			}
		}

		private static void ReadInto<T>(JSONNode data, string key, List<T> list)
		{
			// With no data the list is left untouched; with data its contents are swapped in place
			// and the list object stays the same.
			List<T> read = Read<List<T>>(data, key, null);
			if (read != null)
			{
				list.Clear();
				list.AddRange(read);
			}
		}

		private static int ReadInt(JSONNode data, string key, int fallback)
		{
			// The node's typed getter is passed the key and the fallback, and Read below catches
			// any exception it throws.
			return Read(key, fallback, data.GetInt);
		}

		private static long ReadLong(JSONNode data, string key, long fallback)
		{
			return Read(key, fallback, data.GetLong);
		}

		private static bool ReadBool(JSONNode data, string key, bool fallback)
		{
			return Read(key, fallback, data.GetBoolean);
		}

		// a field that cannot be read keeps its value
		private static T Read<T>(string key, T fallback, Func<string, T, T> get)
		{
			try
			{
				return get(key, fallback);
			}
			catch (Exception e)
			{
				Log.Error("USER : could not read " + key, e.Message);
				return fallback;
			}
		}

		private static string ReadString(JSONNode data, string key, string fallback)
		{
			return data.GetString(key, fallback);
		}

		#endregion
	}
}
