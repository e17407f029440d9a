/*
 * Holds game-wide tuning values and loads them from a JSON node. These include animation timings,
 * combo thresholds, scores, lives and energy rules, store, social and legal links, gacha indices
 * and official-account data. The constructor gives most properties a default, then Update
 * overwrites them from the node. Some keys fall back to zero, false or null, and others fall back
 * to the value already held. Comma-separated strings are split and appended to list properties,
 * inline or through ParseOfficialAccounts. The lists are created only in the constructor, and
 * Update appends to them without clearing, so IsNewUserLocalMail and the list readers see whatever
 * every Update call so far has added.
 */
using System;
using System.Collections.Generic;

using Alsanor.Foundation.Json;
using Alsanor.Utils;

using UnityEngine;

namespace Alsanor.Hex4
{
	/// <summary>
	/// ISettings exposes the values for reading and IUpdateable loads them. Properties with private
	/// setters change only through the constructor or Update. Those with public setters can also be
	/// reassigned by other code, until the next Update overwrites them.
	/// </summary>
	public class Settings: IUpdateable, ISettings
	{
        /// <summary>
        /// These static fields are shared by every Settings instance. Neither the constructor nor
        /// Update touches them, and as public mutable fields any code can reassign them.
        /// </summary>
        public static int NormalHeadNum = 9;
        public static int GiftHeadNum = 200;

		/// <summary>
		/// These defaults hold until Update runs. Update passes zero, false or null as the fallback
		/// for many keys, so a default survives a load with a missing key only where Update passes
		/// the current value instead. That covers the energy, weight, snake, gacha,
		/// friend-interval, star-price and one-tap groups.
		/// </summary>
		public Settings()
		{
			this.snapInDuration = 0.20f;
			this.snapBackDuration = 0.10f;
			this.dissolveDuration = 0.40f;
			this.moveDuration = 0.10f;
			this.moveSpeedFlag = false;
			this.scrollDuration = 0.50f;

			this.bulletAnimationDelay = 0.1f;
			this.bombAnimationDelay = 0.1f;
			this.rainbowAnimationDelay = 0.1f;
			this.rainbulletAnimationDelay = 0.2f;
			this.rainbombAnimationDelay = 0.2f;

			this.rainItemSpawnDuration = 0.2f;

			this.magnetoCompanionAnimationDuration = 0.3f;

			this.objectivesBannerVisibleDuration = 1.8f;
			this.wonBannerVisibleDuration = 0.8f;
			this.swapItemBoostMoveDuration = 0.3f;
			this.droppableRemoveDuration = 0.3f;
			this.colorSorterBoostMoveDuration = 1.0f;
			this.climberMoveAnimationDuration = 0.8f;
			
			this.bossItemSpawnDelay = 0.2f;
			this.phaseCrossDuration = 0.15f;
			this.lastHurrahSpawnAnimationDuration = 0.3f;
			this.lastHurrahFireworksAnimationDuration = 2f;

			// The combo thresholds start in ascending order, from comboMinLength 4 up to
			// comboRainbowLength 7. Update reads each from its own key with fallback 0, so nothing
			// keeps that order after a load.
			this.comboMinLength = 4;
			this.comboBulletLength = 5;
			this.comboBombLength = 6;
			this.comboRainbowLength = 7;
			
			this.scoreComboItem = 20;
			this.scoreItem = 50;
			this.scoreBullet = 1000;
			this.scoreBomb = 1500;
			this.scoreRainbow = 2000;
			this.scoreObstacleLayer = 50;
			this.scoreObjectiveLayer = 2500;
			this.scoreBossHit = 250;
			this.scoreUltraModifier = 1.5f;
			this.lastHurrahScoreMultiplier = 1.0f;
			
			this.scrollThreshold = 3;

			this.lifeUpdateInterval = 900;
			this.maxLives = 5;
			this.completionPercentageAlmost = 0.9f;
			this.companionNotCancelableUntil = 0;
			this.colorLimiterCompanionMovesActive = 2;
			this.matchoCompanionMovesActive = 2;
			this.companionReminderArrowMovesAmount = 2;

			// These URLs start as empty strings, but Update reads them with a null fallback. After
			// a load, a missing key leaves null rather than empty, so readers must handle both.
			this.urlAppStore = string.Empty;
			this.urlPlayStore = string.Empty;
			this.urlHockeyIOS = string.Empty;
			this.urlHockeyAndroid = string.Empty;

			this.movesLeftWarning = 5;

			this.showRateUsAfterLevel = 9;
			this.rateUsURL = string.Empty;

			this.illegalMovesBeforeShowingHint = 3;

			//Bomb
			this.bombExplosions = 1;
			this.bombDestroysAllLayers = true;
			
			this.requestBlockDurationLives		= 4*3600;		// 4 hours
			this.requestBlockDurationInvite		= 3600 * 23;	// 23 hours
			this.requestBlockDurationSocial		= 3600 * 23;	// 23 hours

			// 60 * 60 gives 3600. Update replaces it from boostSpeedupTime with fallback 0.
			this.boostSpeedupTime = 60 * 60;
			
			//Precharge
			this.levelPrecharge = 0.2f;
			// prechargeFeature starts Disabled. Update changes it only when the configured string
			// parses as a PrechargeFeatureStatusId.
			this.prechargeFeature = PrechargeFeatureStatusId.Disabled;
			this.prechargeFeatureIntroductionLevel = 7;

			//EnergySystem
			this.energyRechargeTimeSeconds = 1800;
			this.energyRechargeTimeSecondsAct = 1200;
			this.maxEnergy = 10;
			this.maxEnergyFacebook = 15;
			this.replayRequiredEnergy = 1;
            this.useEnergySystem = false;
            this.initialExtraEnergy = 5;
			
			//items weights
            this.acsWeightMatchable = .5f;
			// The two weights start at 0.5 each, summing to 1.0. Update keeps them when keys are
			// absent but does not rescale loaded values, so after a load they need not sum to 1.
			this.acsWeightSwappable = .5f;


            this.emphasizeFacebookOnIntroScreen = false;
            this.showLoginPopupAtWorldmap = false;
            this.facebookRequestEnergyAmout = 10;
			this.energyAutoRefillAmount = 1;
			
			//Snakes
			this.snakeMaxSteps = 9;
			this.snakeStepDelay = 0.2f;
			
			this.rowBursterNum = 4;
			this.rotateCannonRandomly = false;
			// Update reads these under different key names: gacha_normal, gacha_60, gacha_open_60
			// and gacha_pool_ticket. Each keeps its value here when its key is absent.
			this.gacha_pool_index_1 = 0;
			this.gacha_pool_index_60 = 0;
			this.gacha_pool_open_60 = 60;
			this.gacha_pool_ticket = 0;
			this.avatar_skill_open_level = 0;
			this.companionSkillFlyHeadFlag = 0;
			
			this.friend_send_heart_interval = 6;               // n小时才能送
			this.friend_request_heart_interval = 0;            // n小时才能领

			this.loadingDuration = 2f;
			
			// minVersion and updateURL start null. After Update, minVersion is empty when its key
			// is missing, while updateURL stays null.
			this.minVersion = null;
			this.updateURL = null;
			this.skipAnim = false;
			this.skipFlyBanner = false;
			// The int lists are created once here, and Update only appends parsed entries to them.
			// They must therefore exist before Update runs, and they grow again on each further
			// Update call.
			this.forceToNextLevel = new List<int>();
			this.maxLevel = 0;

			this.sendHeartFriendPoint = 1;
			// whiteList is the one string in this group whose Update fallback is its current
			// value, so it stays string.Empty when the key is missing.
			this.whiteList =string.Empty;
			this.inviteUrlJP =string.Empty;
			this.inviteUrlEN =string.Empty;
			this.inviteGift = new List<int>();
			this.excludePreBuffID = new List<int>();
			this.preItemUnlock = new List<int>();

			this.twitterURL =null;
			this.facebookURL =null;
			this.lineURL =null;

			this.starPrice =2;
			this.maxReceiveEnergy = 30;
			this.oneTapReceiveMail = 1;

			this.currency_law = 0;
			this.lawA = string.Empty;
			this.lawB_jp= string.Empty;
			this.lawB_jp_test= string.Empty;
			this.lawB_en= string.Empty;
			this.lawB_en_test= string.Empty;
			this.lawB_ch= string.Empty;
			this.lawB_ch_test= string.Empty;
			this.isValmetiaFAQ = 0;
			
			this.valmetiaFAQUrl_jp = string.Empty;
			this.valmetiaFAQUrl_jp_test = string.Empty;
			this.valmetiaFAQUrl_en = string.Empty;
			this.valmetiaFAQUrl_en_test = string.Empty;
			this.valmetiaFAQUrl_ch = string.Empty;
			this.valmetiaFAQUrl_ch_test = string.Empty;

			this.valmetiaFeedUrl_jp = string.Empty;
			this.valmetiaFeedUrl_en = string.Empty;
			this.valmetiaFeedUrl_ch = string.Empty;

			this.officalAccout1 = string.Empty;
			this.officalAccout1_level = 0;
			this.officalAccout1_name = string.Empty;
			this.officalAccout1_star = 0;
			this.officalAccout1_avatar = 1;
			this.officalAccout1_localMail = string.Empty;
			
			this.officalAccout2 = string.Empty;
			this.officalAccout2_level = 0;
			this.officalAccout2_name = string.Empty;
			this.officalAccout2_star = 0;
			this.officalAccout2_avatar = 1;
			this.officalAccout2_localMail = string.Empty;

			// The official-account lists are created here because ParseOfficialAccounts only
			// appends to them and never allocates.
			this.officialAccouts = new List<string>();
			this.officialAccout_avatars = new List<int>();
			this.officialAccout_levels = new List<int>();
			this.officialAccout_stars = new List<int>();
			this.officialAccout_names = new List<string>();
			this.officialAccouts_localMails = new List<string>(); //用作拼接图片的图集表名

			this.officialAccouts_bg = new List<string>();

			this.gacha10_mail = string.Empty;

			// The default 10799 equals what Update derives from its own fallback: 180 * 60 - 1.
			this.vedioAdTotalTimes = 4;
			this.vedioAdInterval = 10799;
			this.vedioAdRewardNum = 1;


			this.pipeItemMoveDuration = 0.5f;

			this.treasureBlood = 10;
			this.treasureLevels = 5;
			// This list is filled by Update from up to five keys. IsNewUserLocalMail reads it
			// without a null check, so it must be created here.
			this.newUserLocalMails = new List<string>();
			this.skipNoticeTime = 1;
		}

		#region ISettings implementation

		/// <summary>
		/// From here the ISettings properties are listed. Their order does not match the order in
		/// which Update assigns them.
		/// </summary>
		public float snapInDuration { get; private set; }
		public float snapBackDuration { get; private set; }
		public float dissolveDuration { get; private set; }
		public float loadingDuration { get; private set; }
		public float moveDuration { get; private set; }
		public bool moveSpeedFlag { get; private set; }
		public float scrollDuration { get; private set; }

		public float bulletAnimationDelay { get; private set; }
		public float bombAnimationDelay { get; private set; }
		public float rainbowAnimationDelay { get; private set; }
		public float rainbulletAnimationDelay { get; private set; }
		public float rainbombAnimationDelay { get; private set; }

		public float rainItemSpawnDuration { get; private set; }

		public float magnetoCompanionAnimationDuration { get; private set; }

		public float lastHurrahSpawnAnimationDuration { get; private set; }
		public float lastHurrahFireworksAnimationDuration { get; private set; }
		
		public float climberMoveAnimationDuration { get; private set; }
		
		public float objectivesBannerVisibleDuration { get; private set; }
		public float wonBannerVisibleDuration { get; private set; }
		public float swapItemBoostMoveDuration { get; private set; }
		public float droppableRemoveDuration { get; private set; }
		public float colorSorterBoostMoveDuration { get; private set; }
		public float phaseCrossDuration { get; private set; }

		public float bossItemSpawnDelay { get; private set; }
		
		/// <summary>
		/// The public setters from here through the score values let other code change combo and
		/// score tuning after loading. The next Update call overwrites any such change.
		/// </summary>
		public int comboMinLength { get; set; }
		public int comboBulletLength { get; set; }
		public int comboBombLength { get; set; }
		public int comboRainbowLength { get; set; }
		
		public int scoreComboItem { get; set; }
		public int scoreItem { get; set; }
		public int scoreBullet { get; set; }
		public int scoreBomb { get; set; }
		public int scoreRainbow { get; set; }
		public int scoreObstacleLayer { get; set; }
		public int scoreObjectiveLayer { get; set; }
		public int scoreBossHit { get; set; }
		public float scoreUltraModifier { get; set; }
		public float lastHurrahScoreMultiplier { get; private set; }
		
		public int scrollThreshold {get; set;}

		public int lifeUpdateInterval { get; set; }
		public int maxLives { get; set; }
		public float completionPercentageAlmost { get; set; }
		
		public int companionNotCancelableUntil { get; set; }
		public int colorLimiterCompanionMovesActive { get; set; }
		public int matchoCompanionMovesActive { get; set; }
		public int companionReminderArrowMovesAmount { get; set; }

		public string urlAppStore { get; set; }
		public string urlPlayStore { get; set; }
		public string urlHockeyIOS { get; set; }
		public string urlHockeyAndroid { get; set; }

		public int movesLeftWarning { get; set; }
		
		public int showRateUsAfterLevel { get; set; }
		public string rateUsURL { get; set; }

		public int illegalMovesBeforeShowingHint { get; set; }
		
		public int bombExplosions { get; set; }
		public bool bombDestroysAllLayers { get; set; }

		public int requestBlockDurationLives { get; set; }
		public int requestBlockDurationInvite { get; set; }
		public int requestBlockDurationSocial { get; set; }

		public int boostSpeedupTime { get; set; }

		public float levelPrecharge { get; set; }

		public PrechargeFeatureStatusId prechargeFeature { get; set; }
		public int prechargeFeatureIntroductionLevel { get; set; }

		public int energyRechargeTimeSeconds { get; set; }
		public int energyRechargeTimeSecondsAct { get; set; }
		public int maxEnergy { get; set; }
		public int maxCoin { get; set; }
		public int maxEnergyFacebook { get; set; }
		public int replayRequiredEnergy { get; set; }
        public bool useEnergySystem { get; set; }
        public int initialExtraEnergy { get; set; }

		public float acsWeightMatchable {get; set;}
		public float acsWeightSwappable {get; set;}

        public bool emphasizeFacebookOnIntroScreen { get; set; }
        public bool showLoginPopupAtWorldmap { get; set; }
        public int facebookRequestEnergyAmout { get; set; }

        public int energyAutoRefillAmount { get; set; }
		
		public int snakeMaxSteps {get;set;}
		public float snakeStepDelay {get;set;}
		
		public int rowBursterNum {get;set;}
		public bool rotateCannonRandomly {get;set;}
		public int avatar_skill_open_level {get;set;} //阿凡达技能开放需要的最低等级
		
		public int gacha_pool_index_60 {get;set;} //60彩蛋下标
		public int gacha_pool_open_60 {get;set;} //	60彩蛋开放的精灵数量
		public int gacha_pool_index_1 {get;set;} //	普通抽奖下标
		public int gacha_pool_ticket {get;set;} //	礼券抽奖下标
		public int companionSkillFlyHeadFlag {get;set;} //	伙伴技能飞入特写标志	0为不显示	1为显示
		
		public int friend_send_heart_interval { get; set; }	   // 心送出的间隔
		public int friend_request_heart_interval { get; set; } // 心领取的间隔
		
		public string minVersion { get; set; }
		/// <summary>
		/// maxVersion gets no constructor default, so it is null until Update runs. After that it
		/// is empty when its key is missing.
		/// </summary>
		public string maxVersion { get; set; }
		public string updateURL { get; set; }
		public bool skipAnim { get; set; }
		public bool skipFlyBanner { get; set; }
		public int sendHeartFriendPoint { get; set; }

		public List<int> forceToNextLevel { get; set; }
		public List<int> inviteGift { get; set; }
		public List<int> excludePreBuffID { get; set; }
		public List<int> preItemUnlock { get; set; }
		public int maxLevel { get; set; }

		public string whiteList { get; set; }
		public string inviteUrlJP { get; set; }
		public string inviteUrlEN { get; set; }

		public string twitterURL { get; set; }
		public string facebookURL { get; set; }
		public string lineURL { get; set; }

		//StarPrice
		public float starPrice { get; set; }
		public int maxReceiveEnergy { get; set; }
		
		//OneTapFeature
		public int oneTapReceiveMail { get; set; }

		//新用户邮件id列表
		public List<string> newUserLocalMails { get; private set; }

		/// <summary>
		/// Returns true only when a non-empty id equals one of the stored ids under default string
		/// equality, which is case-sensitive. With "m1" stored, "m1" gives true, while "M1", "" or
		/// null give false. Null and empty ids return before the list is read.
		/// </summary>
		public bool IsNewUserLocalMail(string mid)
		{
			if (!string.IsNullOrEmpty(mid))
			{
				if (newUserLocalMails.Contains(mid))
				{
					return true;
				}
			}

			return false;
		}

		public int currency_law { get; private set; }
		public string lawA { get; private set; }
		public string lawB_jp { get; private set; }
		public string lawB_jp_test { get; private set; }
		public string lawB_en { get; private set; }
		public string lawB_en_test { get; private set; }
		public string lawB_ch { get; private set; }
		public string lawB_ch_test { get; private set; }
		public int isValmetiaFAQ { get; private set; }

		public string valmetiaFAQUrl_jp { get; private set; }
		public string valmetiaFAQUrl_jp_test { get; private set; }
		public string valmetiaFAQUrl_en { get; private set; }
		public string valmetiaFAQUrl_en_test { get; private set; }
		public string valmetiaFAQUrl_ch { get; private set; }
		public string valmetiaFAQUrl_ch_test { get; private set; }
		
		public string valmetiaFeedUrl_jp { get; private set; }
        public string valmetiaFeedUrl_en { get; private set; }
		public string valmetiaFeedUrl_ch { get; private set; }

		public string officalAccout1 { get; private set; }
		public string officalAccout1_name { get; private set; }
		public int officalAccout1_star { get; private set; }
		public int officalAccout1_level { get; private set; }
		public int officalAccout1_avatar { get; private set; }
		public string officalAccout1_localMail { get; private set; }
		public string officialAccout1_bg { get; private set; }

		public string officalAccout2 { get; private set; }
		public string officalAccout2_name { get; private set; }
		public int officalAccout2_star { get; private set; }
		public int officalAccout2_level { get; private set; }
		public int officalAccout2_avatar { get; private set; }
		public string officalAccout2_localMail { get; private set; }
		public string officialAccout2_bg { get; private set; }

		public List<string> officialAccouts { get; private set; }
		public List<string> officialAccout_names { get; private set; }
		public List<int> officialAccout_stars { get; private set; }
		public List<int> officialAccout_levels { get; private set; }
		public List<int> officialAccout_avatars { get; private set; }
		public List<string> officialAccouts_localMails { get; private set; } //用作拼接图片的图集表名
		public List<string> officialAccouts_bg { get; private set; } 
		
		public string gacha10_mail { get; private set; }

		//扭蛋机看视频的抽卡计数
		public int vedioAdTotalTimes { get; private set; }
		public int vedioAdInterval { get; private set; }
		public int vedioAdRewardNum { get; private set; }

		public float pipeItemMoveDuration { get; private set; }

		//特殊道具
		public int treasureBlood { get; private set; }
		public int treasureLevels { get; private set; }

		public int skipNoticeTime { get; private set; }
		#endregion

		#region IUpdateable implementation
		/// <summary>
		/// Reads every loaded property from the node in a single pass. Most timing, score and game
		/// values fall back to 0 or false, so a missing key zeroes them. The energy, consumer,
		/// snake, gacha and friend groups fall back to the current value, so the constructor
		/// default or the previous load survives. Several keys differ from their property names. A
		/// non-numeric entry in any comma list makes int.Parse throw out of this method, leaving
		/// earlier properties replaced and later ones unchanged.
		/// </summary>
		public void Update(JSONNode data)
		{
			this.snapInDuration = data.GetFloat ("snapInDuration", 0);
			this.snapBackDuration = data.GetFloat ("snapBackDuration", 0);

			this.dissolveDuration = data.GetFloat ("dissolveDuration", 0);
			this.moveDuration = data.GetFloat ("moveDuration", 0);
			this.moveSpeedFlag = data.GetBoolean("moveSpeedFlag", false);
			this.bulletAnimationDelay = data.GetFloat ("bulletAnimationDelay", 0);
			this.bombAnimationDelay = data.GetFloat ("bombAnimationDelay", 0);
			this.rainbowAnimationDelay = data.GetFloat ("rainbowAnimationDelay", 0);
			this.rainbulletAnimationDelay = data.GetFloat ("rainbulletAnimationDelay", 0);
			this.rainbombAnimationDelay = data.GetFloat ("rainbombAnimationDelay", 0);

			this.rainItemSpawnDuration = data.GetFloat("rainItemSpawnDuration", 0);

			this.magnetoCompanionAnimationDuration = data.GetFloat("magnetoCompanionAnimationDuration", 0);
			
			this.objectivesBannerVisibleDuration = data.GetFloat ("objectivesBannerVisibleDuration", 0);
			this.wonBannerVisibleDuration = data.GetFloat("wonBannerVisibleDuration", 0);
			this.swapItemBoostMoveDuration = data.GetFloat("swapItemBoostMoveDuration", 0);
			this.droppableRemoveDuration = data.GetFloat("droppableRemoveDuration", 0);
			this.colorSorterBoostMoveDuration = data.GetFloat("colorSorterBoostMoveDuration", 0);
			this.climberMoveAnimationDuration = data.GetFloat("climberMoveAnimationDuration", 0);
			
			// Unlike the zero fallbacks around them, these two use the constructor defaults 0.2
			// and 0.15 as their fallbacks.
			this.bossItemSpawnDelay = data.GetFloat("bossItemSpawnDelay", 0.2f);
			this.phaseCrossDuration = data.GetFloat("phaseCrossDuration", 0.15f);
			this.lastHurrahSpawnAnimationDuration = data.GetFloat("lastHurrahSpawnAnimationDuration", 0);
			this.lastHurrahFireworksAnimationDuration = data.GetFloat("lastHurrahFireworksAnimationDuration", 0);
			
			this.comboMinLength = data.GetInt("comboMinLength", 0);
			this.comboBulletLength = data.GetInt("comboBulletLength", 0);
			this.comboBombLength = data.GetInt("comboBombLength", 0);
			this.comboRainbowLength = data.GetInt("comboRainbowLength", 0);
			
			this.scoreComboItem = data.GetInt("scoreComboItem", 0);
			this.scoreItem = data.GetInt("scoreItem", 0);
			this.scoreBullet = data.GetInt("scoreBullet", 0);
			this.scoreBomb = data.GetInt("scoreBomb", 0);
			this.scoreRainbow = data.GetInt("scoreRainbow", 0);
			this.scoreObstacleLayer = data.GetInt("scoreObstacleLayer", 0);
			this.scoreObjectiveLayer = data.GetInt("scoreObjectiveLayer", 0);
			this.scoreBossHit = data.GetInt("scoreBossHit", 0);
			this.scoreUltraModifier = data.GetFloat("scoreUltraModifier", 0);
			this.scrollThreshold = data.GetInt ("scrollThreshold", 0);
			this.lastHurrahScoreMultiplier = data.GetFloat("lastHurrahScoreMultiplier", 0);

			//GAME
			this.lifeUpdateInterval = data.GetInt("lifeUpdateInterval", 0);
			this.maxLives = data.GetInt("maxLives", 0);
			this.completionPercentageAlmost = data.GetFloat("completionPercentageAlmost", 0);
			this.companionNotCancelableUntil = data.GetInt("companionNotCancelableUntil", 0);
			this.colorLimiterCompanionMovesActive = data.GetInt("colorLimiterCompanionMovesActive", 0);
			this.matchoCompanionMovesActive = data.GetInt("matchoCompanionMovesActive", 0);
			this.companionReminderArrowMovesAmount = data.GetInt("companionReminderArrowMovesAmount", 0);
			// The store and Hockey URLs fall back to null here, not to the constructor's empty
			// string.
			this.urlAppStore = data.GetString("urlAppStore", null);
			this.urlPlayStore = data.GetString("urlPlayStore", null);
			this.urlHockeyIOS = data.GetString("urlHockeyIOS", null);
			this.urlHockeyAndroid = data.GetString("urlHockeyAndroid", null);
			this.movesLeftWarning = data.GetInt("movesLeftWarning", 0);
			this.showRateUsAfterLevel = data.GetInt("showRateUsAfterLevel", 0);
			this.illegalMovesBeforeShowingHint = data.GetInt("illegalMovesBeforeShowingHint", 0);
			this.bombExplosions = data.GetInt("bombExplosions", 0);
			this.bombDestroysAllLayers = data.GetBoolean("bombDestroysAllLayers", false);
			this.requestBlockDurationLives = data.GetInt("requestBlockDurationLives", 0);
			this.requestBlockDurationInvite = data.GetInt("requestBlockDurationInvite", 0);
			this.requestBlockDurationSocial = data.GetInt("requestBlockDurationSocial", 0);
			this.boostSpeedupTime = data.GetInt("boostSpeedupTime", 0);
			
			//Precharge
			this.levelPrecharge = data.GetFloat("levelPrecharge", 0);
			this.prechargeFeatureIntroductionLevel = data.GetInt ("prechargeFeatureIntroductionLevel", 0);	
			// A missing key yields the Disabled name, so prechargeFeature resets to Disabled even
			// if an earlier load set something else. If parsing throws, the empty catch swallows
			// it and the previous value stays.
			try { this.prechargeFeature = EnumUtils.ParseEnum<PrechargeFeatureStatusId>(data.GetString("prechargeFeature", PrechargeFeatureStatusId.Disabled.ToString ())); }
			catch { }

			//EnergySystem
			this.energyRechargeTimeSeconds = data.GetInt("energyRechargeTimeSeconds", this.energyRechargeTimeSeconds);
			this.energyRechargeTimeSecondsAct = data.GetInt("energyRechargeTimeSecondsAct", this.energyRechargeTimeSecondsAct);
			this.maxEnergy = data.GetInt("maxEnergy", this.maxEnergy);
			this.maxEnergyFacebook = data.GetInt("maxEnergyFacebook", this.maxEnergyFacebook);
			this.replayRequiredEnergy = data.GetInt("replayRequiredEnergy", this.replayRequiredEnergy);
			this.useEnergySystem = data.GetBoolean("useEnergySystem", this.useEnergySystem);
			this.initialExtraEnergy = data.GetInt("initialExtraEnergy", this.initialExtraEnergy);

			//Consumers
            this.acsWeightMatchable = data.GetFloat("acsWeightMatchable", this.acsWeightMatchable);
			this.acsWeightSwappable = data.GetFloat("acsWeightSwappable", this.acsWeightSwappable);
			
			this.emphasizeFacebookOnIntroScreen = data.GetBoolean("emphasizeFacebookOnIntroScreen", this.emphasizeFacebookOnIntroScreen);
            this.showLoginPopupAtWorldmap = data.GetBoolean("showLoginPopupAtWorldmap", this.showLoginPopupAtWorldmap);
            this.facebookRequestEnergyAmout = data.GetInt("facebookRequestEnergyAmout", this.facebookRequestEnergyAmout);
			
			this.energyAutoRefillAmount = data.GetInt("energyAutoRefillAmount", this.energyAutoRefillAmount);
			
			//Snakes
			this.snakeMaxSteps = data.GetInt("snakeMaxSteps", this.snakeMaxSteps);
			this.snakeStepDelay = data.GetFloat("snakeStepDelay", this.snakeStepDelay);
			
			//Misc
			this.rotateCannonRandomly = data.GetBoolean("rotateCannonRandomly", this.rotateCannonRandomly);
			
			// The JSON key SkillunlockLevel feeds avatar_skill_open_level, so renaming either side
			// needs care.
			this.avatar_skill_open_level = data.GetInt("SkillunlockLevel", this.avatar_skill_open_level);
			
			this.gacha_pool_index_1 = data.GetInt("gacha_normal", this.gacha_pool_index_1);
			this.gacha_pool_index_60 = data.GetInt("gacha_60", this.gacha_pool_index_60);
			this.gacha_pool_open_60 = data.GetInt("gacha_open_60", this.gacha_pool_open_60);
			this.gacha_pool_ticket = data.GetInt("gacha_pool_ticket", this.gacha_pool_ticket);
			// The key companion_skill_head feeds companionSkillFlyHeadFlag.
			this.companionSkillFlyHeadFlag = data.GetInt("companion_skill_head", this.companionSkillFlyHeadFlag);
			
			this.friend_send_heart_interval = data.GetInt("friend_send_heart_interval", this.friend_send_heart_interval);
			this.friend_request_heart_interval = data.GetInt("friend_request_heart_interval", this.friend_request_heart_interval);

			// The fallback here is always 2f, not the current value, so a missing key restores 2
			// even after another value was loaded.
			this.loadingDuration = data.GetFloat("loadingDuration", 2f);

			// minVersion and maxVersion fall back to empty, and updateURL to null. updateURL comes
			// from the updateURLAndroid key with no platform check here, so every platform reads
			// that key.
			this.minVersion = data.GetString("minVersion", string.Empty);
			this.maxVersion = data.GetString("maxVersion", string.Empty);
			this.updateURL = data.GetString("updateURLAndroid",null);
			
			// Only the exact code "jp" selects rateUsURLJp. Any other result reads rateUsURLEn,
			// and a missing key sets rateUsURL to null.
			string lang = Language.SystemLanguageISOCode(UnityEngine.Application.systemLanguage);
			if(lang == "jp")
			{
				this.rateUsURL = data.GetString("rateUsURLJp",null);
			}
			else
			{
				this.rateUsURL = data.GetString("rateUsURLEn",null);
			}

			this.skipAnim = data.GetBoolean("skipAnim", false);
			this.skipFlyBanner = data.GetBoolean("skipFlyBanner", false);

			// The string is split on commas, empty pieces from doubled or trailing commas are
			// skipped, and each remaining piece goes through int.Parse. int.Parse accepts
			// surrounding whitespace but throws on anything else, so "3, 5,,8," appends 3, 5 and
			// 8. Entries are appended to the existing list, so repeating Update duplicates them.
			string forceToNextLevelString = data.GetString("forceToNextLevel",null);
            string[] forceToNextLevelArray;
            string item;
			if(!string.IsNullOrEmpty(forceToNextLevelString))
			{
				forceToNextLevelArray = forceToNextLevelString.Split(',');
				foreach(string s in forceToNextLevelArray )
				{
					item = s;
					if (!string.IsNullOrEmpty(item))
					{
						forceToNextLevel.Add(int.Parse(item));
					}
				}
			}
			this.maxLevel = data.GetInt("maxLevel", 0);

			// sendHeartFriendPoint falls back to 0 here, not to the constructor's 1.
			this.sendHeartFriendPoint = data.GetInt("sendHeartFriendPoint",0);
			this.whiteList = data.GetString("whiteList",this.whiteList);
			this.inviteUrlJP = data.GetString("inviteUrlJP",string.Empty);
			this.inviteUrlEN = data.GetString("inviteUrlEN",string.Empty);

			// This uses the same split, skip-empty and int.Parse pattern as forceToNextLevel,
			// appending to inviteGift.
			string inviteGiftString = data.GetString("inviteGift",null);
			string[] inviteGiftArray;
            string item2;
			
			if(!string.IsNullOrEmpty(inviteGiftString))
			{
				inviteGiftArray = inviteGiftString.Split(',');
				foreach(string s in inviteGiftArray )
				{
					item2 = s;
                    if (!string.IsNullOrEmpty(item2))
                    {
                        inviteGift.Add(int.Parse(item2));
                    }
				}
			}

			// This uses the same pattern, appending to excludePreBuffID. A bad entry throws before
			// preItemUnlock and the later properties are read.
			string excludePreBuffIDString = data.GetString("excludePreBuffID",null);
			string[] excludePreBuffIDArray;
			string item1;
			
			if(!string.IsNullOrEmpty(excludePreBuffIDString))
			{
				excludePreBuffIDArray = excludePreBuffIDString.Split(',');
				foreach(string s in excludePreBuffIDArray )
				{
					item1= s;   
                    if (!string.IsNullOrEmpty(item1))
                    {
                        excludePreBuffID.Add(int.Parse(item1));
                    }
				}
			}

			// This uses the same pattern again, appending to preItemUnlock.
			string preItemUnlockString = data.GetString("preItemUnlock",null);
			string[] preItemUnlockArray;
			string item3;
			
			if(!string.IsNullOrEmpty(preItemUnlockString))
			{
				preItemUnlockArray = preItemUnlockString.Split(',');
				foreach(string s in preItemUnlockArray )
				{
					item3 = s;   
					if (!string.IsNullOrEmpty(item3))
					{
						preItemUnlock.Add(int.Parse(item3));
					}
				}
			}

			// The social URLs fall back to null, matching their constructor values.
			this.twitterURL = data.GetString("twitterURL",null);
			this.facebookURL = data.GetString("facebookURL",null);
			this.lineURL = data.GetString("lineURL",null);

			//Price
			this.starPrice = data.GetFloat("starPrice",this.starPrice);
			this.maxReceiveEnergy = data.GetInt("maxReceiveEnergy",this.maxReceiveEnergy);

			//OneTapFeatur
			this.oneTapReceiveMail = data.GetInt("oneTapReceiveMail",this.oneTapReceiveMail);

			// The legal and FAQ strings fall back to empty and currency_law to 0. The _ch
			// properties are read from keys containing zh_hant, so the property suffix and the key
			// suffix differ.
			this.currency_law = data.GetInt("currency_law",0);
			this.lawB_jp_test = data.GetString("lawB_jp_test", string.Empty);
			this.valmetiaFAQUrl_jp_test = data.GetString("valmetiaFAQ_jp_test", string.Empty);
			this.lawB_jp = data.GetString("lawB_jp", string.Empty);
			this.valmetiaFAQUrl_jp = data.GetString("valmetiaFAQ_jp", string.Empty);
			this.valmetiaFeedUrl_jp = data.GetString("valmetiaFeed_jp", string.Empty);
			this.lawB_en_test = data.GetString("lawB_en_test", string.Empty);
			this.valmetiaFAQUrl_en_test = data.GetString("valmetiaFAQ_en_test", string.Empty);
			this.lawB_en = data.GetString("lawB_en", string.Empty);
			this.valmetiaFAQUrl_en = data.GetString("valmetiaFAQ_en", string.Empty);
			this.valmetiaFeedUrl_en = data.GetString("valmetiaFeed_en", string.Empty);
			this.lawB_ch_test = data.GetString("lawB_zh_hant_test", string.Empty);
			this.valmetiaFAQUrl_ch_test = data.GetString("valmetiaFAQ_zh_hant", string.Empty);
			this.lawB_ch = data.GetString("lawB_zh_hant_", string.Empty);
			this.valmetiaFAQUrl_ch = data.GetString("valmetiaFAQ_zh_hant", string.Empty);
			this.valmetiaFeedUrl_ch = data.GetString("valmetiaFeed_zh_hant", string.Empty);
			this.lawA = data.GetString("lawA", string.Empty);
			this.isValmetiaFAQ = data.GetInt("isValmetiaFAQ",0);

			// Two fixed official-account slots are read from individual keys. The avatar falls
			// back to 1 as in the constructor, the local mail falls back to null where the
			// constructor used empty, and the bg values come from keys that begin with a capital
			// O.
			this.officalAccout1 = data.GetString("officalAccount1", string.Empty);
			this.officalAccout1_name = data.GetString("officalAccount1_name", string.Empty);
			this.officalAccout1_star = data.GetInt("officalAccount1_star", 0);
			this.officalAccout1_level = data.GetInt("officalAccount1_level", 0);
			this.officalAccout1_avatar = data.GetInt("officalAccount1_avatar", 1);
			this.officalAccout1_localMail = data.GetString("officalAccount11_localmail", null);
			this.officialAccout1_bg = data.GetString("OfficialAccount1_bg", string.Empty);
			
			this.officalAccout2 = data.GetString("officalAccount2", string.Empty);
			this.officalAccout2_name = data.GetString("officalAccount2_name", string.Empty);
			this.officalAccout2_star = data.GetInt("officalAccount2_star", 0);
			this.officalAccout2_level = data.GetInt("officalAccount2_level", 0);
			this.officalAccout2_avatar = data.GetInt("officalAccount2_avatar", 1);
			this.officalAccout2_localMail = data.GetString("officalAccount2_localmail", null);
			this.officialAccout2_bg = data.GetString("OfficialAccount2_bg", string.Empty);
			
			// The list-based official accounts are parsed after the fixed slots. Because
			// ParseOfficialAccounts appends, a second Update adds the same accounts again.
			ParseOfficialAccounts(data);

			// gacha10_mail falls back to null, where the constructor set it to empty.
			this.gacha10_mail = data.GetString("gacha10_mail", null);

			//扭蛋机视频抽卡计数
			this.vedioAdTotalTimes = data.GetInt("vedioAdTotalTimes", 4);
			// The node value is multiplied by 60 and reduced by one. The fallback 180 becomes
			// 10799, matching the constructor default, and a node value of 60 becomes 3599.
			this.vedioAdInterval = data.GetInt("vedioAdInterval", 180) * 60 - 1;
			this.vedioAdRewardNum = data.GetInt("vedioAdRewardNum", 1);

			this.pipeItemMoveDuration = data.GetFloat("pipeItemMoveDuration", 0.5f);

			//特殊道具
			this.treasureBlood = data.GetInt("treasureBlood", 10);
			this.treasureLevels = data.GetInt("treasureLevels", 5);

			//新用户邮件列表
			string newUserLocalMail = data.GetString("newUserLocalMail1", string.Empty);
			if (!string.IsNullOrEmpty(newUserLocalMail))
			{
				newUserLocalMails.Add(newUserLocalMail);
			}
			newUserLocalMail = data.GetString("newUserLocalMail2", string.Empty);
			if (!string.IsNullOrEmpty(newUserLocalMail))
			{
				newUserLocalMails.Add(newUserLocalMail);
			}
			newUserLocalMail = data.GetString("newUserLocalMail3", string.Empty);
			if (!string.IsNullOrEmpty(newUserLocalMail))
			{
				newUserLocalMails.Add(newUserLocalMail);
			}
			newUserLocalMail = data.GetString("newUserLocalMail4", string.Empty);
			if (!string.IsNullOrEmpty(newUserLocalMail))
			{
				newUserLocalMails.Add(newUserLocalMail);
			}
			newUserLocalMail = data.GetString("newUserLocalMail5", string.Empty);
			if (!string.IsNullOrEmpty(newUserLocalMail))
			{
				newUserLocalMails.Add(newUserLocalMail);
			}

			// The key is SkipNoticeTime with a capital S, and the fallback 1 matches the
			// constructor.
			this.skipNoticeTime = data.GetInt("SkipNoticeTime", 1);
		}

		/// <summary>
		/// Splits seven comma-separated keys into the seven official-account lists, parsing
		/// avatars, levels and stars as int. Each list is filled on its own, and empty pieces are
		/// dropped per list. The lists line up by index only when every source string has its
		/// entries in the same positions: names "a,,b" with avatars "1,2,3" pairs "b" with 2. The
		/// locals share names with the properties, so the lists are reached through this.
		/// </summary>
		private void ParseOfficialAccounts(JSONNode data)
		{
			string officialAccouts = data.GetString("OfficialAccounts", null);
			string[] officialAccouts_strs;
			
			string officialAccout_names = data.GetString("OfficialAccount_names", null);
			string[] officialAccout_names_strs;
			
			string officialAccout_avatars = data.GetString("OfficialAccount_avatars", null);
			string[] officialAccout_avatars_strs;
			
			string officialAccout_levels = data.GetString("OfficialAccount_levels", null);
			string[] officialAccout_levels_strs;
			
			string officialAccout_stars = data.GetString("OfficialAccount_stars", null);
			string[] officialAccout_stars_strs;
			
			string officialAccouts_localMails = data.GetString("OfficialAccount_localMails", null);
			string[] officialAccouts_localMails_strs;
			
			string officialAccouts_bg = data.GetString("OfficialAccount_bg", null);
			string[] officialAccouts_bg_strs;

			// String entries are stored exactly as split, without trimming, so "x, y" stores "x"
			// and " y".
			string item;
			if(!string.IsNullOrEmpty(officialAccouts))
			{
				officialAccouts_strs = officialAccouts.Split(',');
				foreach(string s in officialAccouts_strs )
				{
					item = s;
					if (!string.IsNullOrEmpty(item)) 
					{
						this.officialAccouts.Add(item);
					}
				}
			}

			string item1;
			if(!string.IsNullOrEmpty(officialAccout_names))
			{
				officialAccout_names_strs = officialAccout_names.Split(',');
				foreach(string s in officialAccout_names_strs )
				{
					item1 = s;
					if (!string.IsNullOrEmpty(item1)) 
					{
						this.officialAccout_names.Add(item1);
					}
				}
			}

			string item2;
			if(!string.IsNullOrEmpty(officialAccout_avatars))
			{
				officialAccout_avatars_strs = officialAccout_avatars.Split(',');
				foreach(string s in officialAccout_avatars_strs )
				{
					item2 = s;
					if (!string.IsNullOrEmpty(item2)) 
					{
						// int.Parse throws on a non-numeric avatar, level or star entry. That ends
						// Update here, leaving the remaining lists and everything Update reads
						// after this call unchanged.
						this.officialAccout_avatars.Add(int.Parse(item2));
					}
				}
			}

			string item3;
			if(!string.IsNullOrEmpty(officialAccout_levels))
			{
				officialAccout_levels_strs = officialAccout_levels.Split(',');
				foreach(string s in officialAccout_levels_strs )
				{
					item3 = s;
					if (!string.IsNullOrEmpty(item3)) 
					{
						this.officialAccout_levels.Add(int.Parse(item3));
					}
				}
			}

			string item4;
			if(!string.IsNullOrEmpty(officialAccout_stars))
			{
				officialAccout_stars_strs = officialAccout_stars.Split(',');
				foreach(string s in officialAccout_stars_strs )
				{
					item4 = s;
					if (!string.IsNullOrEmpty(item4)) 
					{
						this.officialAccout_stars.Add(int.Parse(item4));
					}
				}
			}

			string item5;
			if(!string.IsNullOrEmpty(officialAccouts_localMails))
			{
				officialAccouts_localMails_strs = officialAccouts_localMails.Split(',');
				foreach(string s in officialAccouts_localMails_strs )
				{
					item5 = s;
					if (!string.IsNullOrEmpty(item5)) 
					{
						this.officialAccouts_localMails.Add(item5);
					}
				}
			}

			string item6;
			if(!string.IsNullOrEmpty(officialAccouts_bg))
			{
				officialAccouts_bg_strs = officialAccouts_bg.Split(',');
				foreach(string s in officialAccouts_bg_strs )
				{
					item6 = s;
					if (!string.IsNullOrEmpty(item6))
					{
						this.officialAccouts_bg.Add(item6);
					}
				}
			}
		}

		public bool IsInWhiteList()
		{
            return true;
		}

		#endregion
	}
}
