/*
 * Game tuning read through one interface: animation timings, combo lengths and score values, lives
 * and energy limits, store, help and update links, version bounds, gacha and friend values, and
 * the official accounts' data.
 */
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public interface ISettings : IUpdateable
	{
		/// <summary>
		/// The timings up to bossItemSpawnDelay have getters only, so code holding ISettings can
		/// read them but not change them.
		/// </summary>
		float snapInDuration { get; }
		float snapBackDuration { get; }
		float loadingDuration { get; }
		float moveDuration { get; }
		bool moveSpeedFlag { get; }
		float bulletAnimationDelay { get; }
		float bombAnimationDelay { get; }
		float rainItemSpawnDuration { get; }
		float magnetoCompanionAnimationDuration { get; }
		float lastHurrahSpawnAnimationDuration { get; }
		float climberMoveAnimationDuration { get; }
		float objectivesBannerVisibleDuration { get; }
		float wonBannerVisibleDuration { get; }
		float swapItemBoostMoveDuration { get; }
		float phaseCrossDuration { get; }
		float bossItemSpawnDelay { get; }
		/// <summary>
		/// From here to oneTapReceiveMail, every member except lastHurrahScoreMultiplier has a
		/// setter, so any holder of ISettings can change a combo length, score or limit.
		/// </summary>
		int comboMinLength { get; set; }
		int comboBulletLength { get; set; }
		int comboBombLength { get; set; }
		int comboRainbowLength { get; set; }
		int scoreComboItem { get; set; }
		int scoreItem { get; set; }
		int scoreBullet { get; set; }
		int scoreBomb { get; set; }
		int scoreRainbow { get; set; }
		int scoreObstacleLayer { get; set; }
		int scoreObjectiveLayer { get; set; }
		int scoreBossHit { get; set; }
		float scoreUltraModifier { get; set; }
		float lastHurrahScoreMultiplier { get; }
		int lifeUpdateInterval { get; set; }
		int maxLives { get; set; }
		float completionPercentageAlmost { get; set; }
		int companionNotCancelableUntil { get; set; }
		int colorLimiterCompanionMovesActive { get; set; }
		int matchoCompanionMovesActive { get; set; }
		int companionReminderArrowMovesAmount { get; set; }
		string urlPlayStore { get; set; }
		string urlHockeyAndroid { get; set; }
		int movesLeftWarning { get; set; }
		int showRateUsAfterLevel { get; set; }
		string rateUsURL { get; set; }
		int illegalMovesBeforeShowingHint { get; set; }
		int bombExplosions { get; set; }
		bool bombDestroysAllLayers { get; set; }
		int requestBlockDurationLives { get; set; }
		int boostSpeedupTime { get; set; }
		float levelPrecharge { get; set; }
		/// <summary>
		/// The named values of PrechargeFeatureStatusId are Disabled and PrefilledWithAFriend.
		/// </summary>
		PrechargeFeatureStatusId prechargeFeature { get; set; }
		int energyRechargeTimeSeconds { get; set; }
		int energyRechargeTimeSecondsAct { get; set; }
		int maxEnergy { get; set; }
		int maxCoin { get; set; }
		int maxEnergyFacebook { get; set; }
		int replayRequiredEnergy { get; set; }
		bool useEnergySystem { get; set; }
		float acsWeightMatchable { get; set; }
		float acsWeightSwappable { get; set; }
		int facebookRequestEnergyAmout { get; set; }
		int energyAutoRefillAmount { get; set; }
		int snakeMaxSteps { get; set; }
		float snakeStepDelay { get; set; }
		int rowBursterNum { get; set; }
		bool rotateCannonRandomly { get; set; }
		int avatar_skill_open_level { get; set; }
		int gacha_pool_index_60 { get; set; }
		int gacha_pool_open_60 { get; set; }
		int gacha_pool_index_1 { get; set; }
		int gacha_pool_ticket { get; set; }
		int companionSkillFlyHeadFlag { get; set; }
		int friend_send_heart_interval { get; set; }
		int friend_request_heart_interval { get; set; }
		/// <summary>
		/// Version bounds are plain strings beside updateURL; nothing here compares them.
		/// </summary>
		string minVersion { get; set; }
		string maxVersion { get; set; }
		string updateURL { get; set; }
		bool skipFlyBanner { get; set; }
		int sendHeartFriendPoint { get; set; }
		/// <summary>
		/// These lists come back as List&lt;T&gt;, and their setters replace a whole list.
		/// </summary>
		List<int> forceToNextLevel { get; set; }
		List<int> inviteGift { get; set; }
		List<int> preItemUnlock { get; set; }
		int maxLevel { get; set; }
		float starPrice { get; set; }
		int maxReceiveEnergy { get; set; }
		int oneTapReceiveMail { get; set; }
		List<string> newUserLocalMails { get; }
		/// <summary>
		/// IsNewUserLocalMail takes one mail id (mid) and answers with a bool, alongside the full
		/// newUserLocalMails list.
		/// </summary>
		bool IsNewUserLocalMail(string mid);
		/// <summary>
		/// From currency_law on, every property has a getter only.
		/// </summary>
		int currency_law { get; }
		string lawA { get; }
		string lawB_jp { get; }
		string lawB_en { get; }
		string lawB_ch { get; }
		/// <summary>
		/// isValmetiaFAQ is an int, not a bool, and the FAQ and feed links come in _jp, _en and _ch
		/// forms, as lawB does.
		/// </summary>
		int isValmetiaFAQ { get; }
		string valmetiaFAQUrl_jp { get; }
		string valmetiaFAQUrl_en { get; }
		string valmetiaFAQUrl_ch { get; }
		string valmetiaFeedUrl_jp { get; }
		string valmetiaFeedUrl_en { get; }
		string valmetiaFeedUrl_ch { get; }
		/// <summary>
		/// officalAccout1 and officalAccout2 each come with name, star, level, avatar, local mail
		/// and background members. officialAccouts and the lists after it carry the same kinds of
		/// data as lists.
		/// </summary>
		string officalAccout1 { get; }
		string officalAccout1_name { get; }
		int officalAccout1_star { get; }
		int officalAccout1_level { get; }
		int officalAccout1_avatar { get; }
		string officalAccout1_localMail { get; }
		string officialAccout1_bg { get; }
		string officalAccout2 { get; }
		string officalAccout2_name { get; }
		int officalAccout2_star { get; }
		int officalAccout2_level { get; }
		int officalAccout2_avatar { get; }
		string officalAccout2_localMail { get; }
		string officialAccout2_bg { get; }
		List<string> officialAccouts { get; }
		List<string> officialAccout_names { get; }
		List<int> officialAccout_stars { get; }
		List<int> officialAccout_levels { get; }
		List<int> officialAccout_avatars { get; }
		List<string> officialAccouts_localMails { get; }
		List<string> officialAccouts_bg { get; }
		float pipeItemMoveDuration { get; }
		int treasureBlood { get; }
		int treasureLevels { get; }
		int skipNoticeTime { get; }
		/// <summary>
		/// IsInWhiteList takes no argument, so whatever it checks cannot come from anything the
		/// caller passes.
		/// </summary>
		bool IsInWhiteList();
	}
}
