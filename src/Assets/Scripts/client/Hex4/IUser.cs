/*
 * The player's state and operations as the rest of the game uses them, grouped by region. Saving
 * uses two JSON shapes, one for the server and a larger one for the device, and each is read back
 * by its matching update method. The currency operations return the per-part changes they made. In
 * User, the collection members return the stored objects themselves, so a caller that changes them
 * changes the user.
 */
using System;
using System.Collections.Generic;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	public interface IUser
	{
		#region save and load
		/// <summary>
		/// In User, each call raises saveVer by one and writes the network fields followed by the
		/// device-only settings.
		/// </summary>
		JSONNode ExportLocal();
		/// <summary>
		/// In User, this loads the network fields, then the device-only ones, and then merges the
		/// puzzle copy kept in PlayerPrefs.
		/// </summary>
		void UpdateLocal(JSONNode data);
		JSONNode ExportToNetwork();
		void UpdateData(JSONNode data);
		/// <summary>
		/// Writes only the puzzle progress to PlayerPrefs and flushes it, apart from the full save.
		/// </summary>
		void SavePlayerPrefs();
		long saveVer { get; }
		#endregion

		#region profile
		string userName { get; set; }
		/// <summary>
		/// In User, this is the head number as text.
		/// </summary>
		string avatar { get; }
		int head { get; set; }
		string currentBanner { get; set; }
		List<string> totalBanners { get; }
		void AddGiftHead(int headId);
		List<int> GetGiftHeadList();
		/// <summary>
		/// Flags are bits that are ORed in, and IsSetFlag is true when any bit of the given flag is
		/// set.
		/// </summary>
		void SetFlag(UserFlag flag);
		bool IsSetFlag(UserFlag flag);
		#endregion

		#region currencies
		/// <summary>
		/// coin and currency are the sums of their free and bought parts; only the methods below
		/// and loading change those parts.
		/// </summary>
		int coin { get; }
		int coinFree { get; }
		int coinBuy { get; }
		int currency { get; }
		int currencyFree { get; }
		int currencyBuy { get; }
		/// <summary>
		/// Display values, set to the totals on each change and on load; they are publicly
		/// settable, so a screen can show other numbers until the next change.
		/// </summary>
		int showCoin { get; set; }
		int showCurrency { get; set; }
		/// <summary>
		/// Each returns a map from part key to delta that holds only the parts that moved; in User,
		/// a spend beyond the balance is clamped at zero, not refused.
		/// </summary>
		IDictionary<string, int> HandleCoin(int price, int amount, int subAmount);
		IDictionary<string, int> HandleCurrency(int amount, bool isBuy = false);
		IDictionary<string, int> ConsumeCoinAndCurrency(int coinChange, int currencyChange);
		bool isFirstCurrencyDiscount { get; set; }
		bool hasReceivedInitialCurrency { get; set; }
		bool hasReceivedInitialExtraEnergy { get; set; }
		int friendPoint { get; set; }
		#endregion

		#region energy and lives
		int energy { get; set; }
		int nextEnergyAt { get; set; }
		/// <summary>
		/// nextEnergyAt as it was loaded from the device save; it does not follow later changes
		/// during the session.
		/// </summary>
		int nextEnergyAtUnchange { get; }
		int lives { get; set; }
		int nextLiveAt { get; set; }
		int lastMatchAt { get; set; }
		int add_heart_limit { get; set; }
		int reviveTimes { get; set; }
		/// <summary>
		/// True while the stored end lies after the stored start.
		/// SetInfiniteHeartStartDateTimeOrClear moves the start forward and clears both once they
		/// meet.
		/// </summary>
		bool HasInfiniteHeart();
		void AddInfiniteHeartEndDateTime(int minutes);
		DateTime GetInfiniteHeartStartDateTime();
		DateTime GetInfiniteHeartEndDateTime();
		void SetInfiniteHeartStartDateTimeOrClear(int addMinutes);
		#endregion

		#region levels
		List<int> levelScores { get; }
		List<int> levelStars { get; }
		List<int> eventLevelScores { get; }
		List<int> eventLevelStars { get; }
		int maxLevelIndex { get; }
		int maxEventLevelIndex { get; }
		bool isMaxLevelNew { get; set; }
		/// <summary>
		/// Each SetStars call sets this, and it is true only when that call raised the stars.
		/// </summary>
		bool isStarsNew { get; }
		int newLevelIndex { get; set; }
		int newLevelStars { get; set; }
		int max_lock_level { get; set; }
		int currentMapStartLevel { get; set; }
		int GetScore(int levelIndex);
		/// <summary>
		/// In User, the kind of level comes from its index through LevelType, each kind has its own
		/// store, and a value is replaced only by a strictly higher one.
		/// </summary>
		bool SetScore(int levelIndex, int score);
		int GetStars(int levelIndex);
		bool SetStars(int levelIndex, int stars);
		/// <summary>
		/// Recomputes stars from the stored scores using the given levels' thresholds. It raises
		/// stars but never lowers them and gives at least one star to a scored level.
		/// </summary>
		void EnsureStars(ILevelList levelList);
		Dictionary<string, Dictionary<int, bool>> GetSerialLevelDic();
		/// <summary>
		/// In User, the dictionaries are copied two levels deep, while GetSerialLevelDic returns
		/// the stored one.
		/// </summary>
		void SetSerialLevelDic(Dictionary<string, Dictionary<int, bool>> serialLevels);
		Dictionary<string, int> dicLongChallengeLevelProgress { get; }
		Dictionary<int, string> dicMainLineLevelRewarded { get; }
		Dictionary<int, int> listRewardLevelPlayed { get; }
		int GetRewardLevelPlayedTimes(int levelId);
		Dictionary<int, long> mapRewardLevelLastRefreshTime { get; }
		long lActivityLevelLastRefreshTime { get; set; }
		Dictionary<int, List<string>> mapActivityPopupIDs { get; }
		Dictionary<int, List<string>> mapLongChallengeLevelPopopIDs { get; }
		Dictionary<int, DiceBuffDic.BlessOfGodCornerCharge> blessOfGodCornerProgress { get; }
		/// <summary>
		/// In User, this is null for a box with no rewards yet; SetTreasureBoxReward adds count to
		/// the stored number.
		/// </summary>
		Dictionary<int, int> GetTreasureBoxRewards(int boxId);
		void SetTreasureBoxReward(int boxId, int rewardId, int count);
		Dictionary<int, IDictionary<long, PlayerScore>> scoreRankDic { get; }
		#endregion

		#region boosts, items and avatars
		Dictionary<BoostType, BoostData> boosts { get; }
		AvatarData avatarData { get; }
		GachaData gachaData { get; }
		MiniLevelData miniLevelData { get; }
		MyPageData myPageData { get; }
		Bagpack bagpack { get; }
		bool IsFirstLuckyBonus(int dayOfYear);
		void SetFirstLuckyBonus(int dayOfYear);
		#endregion

		#region missions, events and rewards
		MissionData missionData { get; }
		EventShopData eventShopData { get; }
		InviteRewardData inviteReward { get; }
		List<int> luckyBagHaveGet { get; }
		List<int> diamondPackagesBuyIDs { get; }
		long prevDiamondPackagesShopStartTime { get; set; }
		long todayFirstOpenDiamondShopTime { get; set; }
		/// <summary>
		/// For each event id, an array of three counts (drops, bombs, skills), raised by the three
		/// Add methods below.
		/// </summary>
		Dictionary<int, int[]> event_drop_bomb_skill_times { get; }
		void AddEventDropTimes(int eventId, int times);
		void AddEventBombTimes(int eventId, int times);
		void AddEventSkillTimes(int eventId, int times);
		IActivity GetCurrentOfficialRankActivity();
		void SetCurrentOfficialRankActivity(IActivity activity);
		int officialRankDayrecord { get; set; }
		/// <summary>
		/// In User, this holds "mailTags&amp;date" while a reward waits and is empty otherwise.
		/// </summary>
		string officialRankReward { get; }
		void AddOfficialRewardReady(string mailTags, string date);
		void RemoveOfficialRewardReady();
		void GetOfficialRankReward(string date);
		bool HaveGetOfficialRankReward(string date);
		int checkInCount { get; set; }
		bool hasCheckInDay { get; set; }
		bool popupCheckInContinue { get; set; }
		int curContinousLoginDay { get; set; }
		bool isFirstContinousLogin { get; set; }
		bool shouldShowCallBack { get; set; }
		int callBackLastRewardedTime { get; set; }
		string lastVedioAdDateTime { get; set; }
		int lastVedioAdTimes { get; set; }
		string lastVedioAdDateTime_2 { get; set; }
		int lastVedioAdTimes_2 { get; set; }
		string lastVedioAdDateTime_4 { get; set; }
		int lastVedioAdTimes_4 { get; set; }
		#endregion

		#region mails
		List<string> localMail { get; }
		/// <summary>
		/// Each mail id is the key, '&amp;' and the epoch time, with '&amp;' and num added when num
		/// is positive; RemoveLocalMail needs that exact string.
		/// </summary>
		void AddLocalMail(string mailKey, int num = 0);
		void RemoveLocalMail(string mid);
		string newUserGotLocalMails { get; set; }
		#endregion

		#region puzzle
		bool hasPuzzleNew { get; }
		List<int> puzzleNew { get; }
		int newPicId { get; set; }
		void AddPuzzlePic(int picId);
		bool IsGetPuzzlePic(int picId);
		/// <summary>
		/// The three indexes form one id as book * 100 + page * 10 + picture.
		/// </summary>
		bool IsGetPuzzlePic(int bookIndex, int pageIndex, int picIndex);
		List<int> GetPicListOfPage(int pageId);
		int TotalPuzzlePicOfPage(int pageId);
		int TotalPuzzlePicOfBook(int bookIndex, int pageCount);
		bool HasPuzzleNew(int id);
		void RemovePuzzleNew(int id);
		bool HasNewOfPage(int pageId);
		bool HasNewOfBook(int bookIndex);
		/// <summary>
		/// Takes a page id plus 2000 or a book index plus 1000, and records both the award and a
		/// new marker.
		/// </summary>
		void AddPuzzleAward(int id);
		bool HasPuzzleAward(int id);
		void RemovePuzzleAward(int id);
		bool IsPageShare(int pageId);
		void SetPageShare(int pageId);
		bool HasSharePuzzleAward();
		bool HasBookSharePuzzleAward(int bookIndex);
		#endregion

		#region social
		List<FriendData> allFriends { get; }
		List<FriendData> inviteFriends { get; }
		Dictionary<string, string> friend_send_cd { get; }
		Dictionary<string, string> friend_request_cd { get; }
		int recieve_heart { get; }
		string officalAcount1 { get; set; }
		string officalAcount2 { get; set; }
		List<string> officialAccouts { get; }
		bool hasLoginFacebook { get; set; }
		#endregion

		#region settings, tutorials and story
		bool hasMusic { get; set; }
		bool hasSound { get; set; }
		bool hasFullLivesNotification { get; }
		bool hasReminderNotifications { get; }
		bool isFirstVisit { get; set; }
		List<string> tutorials { get; }
		List<string> storyPlayedData { get; }
		#endregion
	}
}
