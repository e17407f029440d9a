/*
 * Runs the level side of an event world map activity through one shared instance. refreshActivity
 * redraws the loaded map nodes, star markers and reward chests from the player's star counts and
 * from popup ids stored on the user. After a clear, GetClearEventLevelReward finds popup
 * conditions newly met, queues their pictures for the completion popup, grants their mails and
 * direct rewards, and records their ids so they do not fire again. Serial level ranges get a
 * per-day id, so they can pay out again each calendar day.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using shaco;
using shaco.Base;
using Pitaya.Services;
using UnityEngine;
using Alsanor.Hex4;

public class WorldMapActivityLevel : WorldMapActivity
{
    private static WorldMapActivityLevel _intance;
    public WorldMapActivityLevel()
    {
    }

    static WorldMapActivityLevel() {
    }

    /// <summary>
    /// Creates the instance on the first call; later calls return that same object.
    /// </summary>
    public static WorldMapActivityLevel getInstance()
    {
        if (_intance == null)
        {
            _intance = new WorldMapActivityLevel();
        }
        return _intance;
    }

    public override int getLevelIdByIndex(int indexLevel, IUser userService)
    {
		// Map node indices are offsets from EVENT_AREAR_START_LEVEL: index 3 maps to that start id
		// plus 3.
		return indexLevel + LevelType.EVENT_AREAR_START_LEVEL;
	}

	public override void refreshActivity(IPitayaService pitayaService, IActivityConfig activityConfig, IUser userService, IEventWorldMapView view)
	{
		base.refreshActivity(pitayaService, activityConfig, userService, view);
		
		List<GameObject> currentWorldMaps = view.GetCurrentEventWorldMaps();
		int maxLoadMapCount = ModelInstance.Instance.acitivtyConfigService.GetMaxShowMapCount();
		// Only the first min(limit, loaded maps) maps are refreshed; with 5 loaded and a limit of
		// 3, maps 2, 1 and 0 are visited in that order.
		int count = maxLoadMapCount >= currentWorldMaps.Count ? currentWorldMaps.Count : maxLoadMapCount;
		// rewardLevelIds holds the range-end level ids of claimed conditions that are still fully
		// cleared; conditionLevelIds holds the range-end ids of every range condition. Only nodes
		// in the second list get their open/close objects switched.
		List<int> rewardLevelIds = GetHasBeenGetRewardLevelIDs(activityConfig.eventMapId);
		List<int> conditionLevelIds = GetClearedLevelIDConditionLevelIDs(activityConfig.eventMapId);
		for (int i = count - 1; i >= 0; --i) {
			Transform containerLevels = currentWorldMaps[i].transform.FindChild ("nodes");
			Transform containerLevelStars = currentWorldMaps[i].transform.FindChild ("points");
			for (int j = containerLevels.childCount - 1; j >= 0; --j) {
				Transform child = containerLevels.GetChild (j);
				// Nodes are named by their numeric index, so a node named 5 becomes start level
				// plus 5.
				int levelId = ExtensionString.ToInt (child.name) + LevelType.EVENT_AREAR_START_LEVEL;
				if (containerLevelStars != null) {
					// Each node expects a same-named child under points; its marker shows once the
					// star record at levelId - 1 is above zero, the same index shift
					// IsClearedAllLevelByRange uses.
					GameObject starObj = containerLevelStars.transform.FindChild (child.name).gameObject;
					starObj.SetActive (ModelInstance.Instance.user.GetStars (levelId - 1) > 0);
				}
				bool inCondition = conditionLevelIds.Contains (levelId);
				bool reward = rewardLevelIds.Contains (levelId);
				if (inCondition) {
					Transform openObj = child.FindChild ("open");
					Transform closeObj = child.FindChild ("close");
					// Claimed chests show open with a yellow star, unclaimed ones closed with a
					// gray star; a node lacking either child is left as it is.
					if (null != openObj && closeObj != null) {
						openObj.gameObject.SetActive (reward);
						closeObj.gameObject.SetActive (!reward);
						if (containerLevelStars != null) {
							containerLevelStars.transform.FindChild(child.name).FindChild("star").GetComponent<UISprite>().spriteName = reward? "star_yellow" : "star_gray";
						}
					}
				}
			}

			// A map may hold a LongChallengeLevelView, refreshed after its nodes and then asked to
			// check its own popup and reward.
			LongChallengeLevelView managed = currentWorldMaps[i].transform.GetComponentInChildren<LongChallengeLevelView> ();
			if (null != managed) {
				managed.RefreshView ();
				managed.CheckPopupAndReward ();
			}
		}
	}
		
	public override void checkClearLevelReward(ManagedViewEventSignal managedViewEvent, IUser  userService, IPitayaService pitayaService, ILevelList levelService, IUIState uiState)
	{
		base.checkClearLevelReward (managedViewEvent, userService, pitayaService, levelService, uiState);
		GetClearEventLevelReward(managedViewEvent, uiState);
	}

	/// <summary>
	/// Checks only the event popup conditions, skipping the base activity's reward checks.
	/// </summary>
	public void CheckClearEventLevelReward(ManagedViewEventSignal managedViewEvent, IUser  userService, IPitayaService pitayaService, IUIState uiState)
	{
		GetClearEventLevelReward(managedViewEvent, uiState);
	}

	/// <summary>
	/// 获取本次通过的应该获得的奖励
	/// </summary>
	private void GetClearEventLevelReward (ManagedViewEventSignal managedViewEvent, IUIState uiState)
	{
		// Order matters: collecting conditions sets isGetFirstReward on serial range conditions,
		// which the popup and reward steps then read, and saving the ids last is what stops the
		// same conditions from matching on the next call.
		List<ActivityConfig.ActivityMapData.PopupCondition> conditions = GetPopupCleardConditions ();
		OpenPopupViewWithPopupConditions(conditions, managedViewEvent, uiState);
		CheckPopupConditionsReward (conditions);
		SavePopupConditionsToUserData (conditions);
	}

	private List<ActivityConfig.ActivityMapData.PopupCondition> GetPopupCleardConditions()
	{
		List<ActivityConfig.ActivityMapData.PopupCondition> conditions = new List<ActivityConfig.ActivityMapData.PopupCondition> ();
		IActivityConfig activityConfigService = ModelInstance.Instance.acitivtyConfigService;
		IUser userService = ModelInstance.Instance.user;
		int activityType = activityConfigService.eventMapId;
		// Ids already paid out for this event map; a condition whose id is listed here is skipped.
		List<string> hasBeenClearedPopupIds = GetHasBeenClearedPopupIDs (activityType);
		ActivityConfig.ActivityMapData activityMapData = activityConfigService.GetActivityMapDataByID (activityType);
		int mClearedLevelCount = 0;
		int mCollectionStarsCount = 0;
		// Totals over the event level range, both ends included: each level with at least one star
		// counts as cleared and adds its stars.
		for (int _currentLevelId = LevelType.EVENT_AREAR_START_LEVEL; _currentLevelId <= LevelType.EVENT_AREAR_MAX_LEVEL; _currentLevelId++) {
			int mStars = userService.GetStars(_currentLevelId);
			if (mStars > 0) {
				mCollectionStarsCount += mStars;
				mClearedLevelCount += 1;
			}
		}
		foreach (var pair in activityMapData.popupConditions) {
			var condition = pair.Value;
			int count = 0;
			int totalCount = 0;
			string popupId = condition.popupID.ToString ();
			// For a range that starts at a serial level, today's local date in yyyy-MM-dd form is
			// appended, so the saved id only blocks the condition for that day;
			// SavePopupConditionsToUserData must build the id the same way.
			if (condition.IsPopupConditionType (ActivityConfig.ActivityMapData.PopupCondition.ConditionType.CleardLevelIDRange) && LevelType.IsSerialLevel(condition.clearedLevelIDRangeMin - 1)) {
				popupId += DateTime.Now.ToString ("yyyy-MM-dd");
			}
			if (!hasBeenClearedPopupIds.Contains (popupId)) {
				// A condition may carry several types; each one present adds to totalCount and,
				// when met, to count.
				if (condition.IsPopupConditionType (ActivityConfig.ActivityMapData.PopupCondition.ConditionType.ClearedLevelCount)) {
					if (condition.clearedLevelCount <= mClearedLevelCount) {
						count++;
					}
					totalCount++;
				}
				if (condition.IsPopupConditionType (ActivityConfig.ActivityMapData.PopupCondition.ConditionType.CollectionStarsCount)) {
					if (condition.collectionStarsCount <= mCollectionStarsCount) {
						count++;
					}
					totalCount++;
				}
				if (condition.IsPopupConditionType (ActivityConfig.ActivityMapData.PopupCondition.ConditionType.CleardLevelIDRange)) {
					if (IsClearedAllLevelByRange (condition, condition.clearedLevelIDRangeMin, condition.clearedLevelIDRangeMax)) {
						count++;
					}
					totalCount++;
				}
				// Added only if it has at least one type and all are met. Example: needing 10
				// cleared levels and 25 stars, a player with 12 levels and 20 stars gets count 1
				// of 2 and is skipped.
				if (totalCount > 0 && totalCount == count) {
					conditions.Add (condition);
				}
			}
		}

		return conditions;
	}

	//通关弹出
	private void OpenPopupViewWithPopupConditions(List<ActivityConfig.ActivityMapData.PopupCondition> conditions, ManagedViewEventSignal managedViewEvent, IUIState uiState)
	{
		// havePopup is a shared static flag, reset here and set whenever any picture is queued for
		// the completion popup.
		EventWorldMapMediator.havePopup = false;
		for (int i = 0; i < conditions.Count; ++i) {
			ActivityConfig.ActivityMapData.PopupCondition conditionInfo = conditions [i];
			// First-reward conditions use the first picture, the others the regular one; the
			// direct picture is queued in both cases.
			if (conditionInfo.isGetFirstReward) {
				if (!string.IsNullOrEmpty (conditionInfo.firstPopupPictureFileName)) {
					uiState.popupComplete.prefixPic.Add (conditionInfo.firstPopupPictureFileName);
					EventWorldMapMediator.havePopup = true;
				}

				if (!string.IsNullOrEmpty (conditionInfo.directPopupPictureFileName)) {
					uiState.popupComplete.prefixPic.Add (conditionInfo.directPopupPictureFileName);
					EventWorldMapMediator.havePopup = true;
				}
			} else {
				if (!string.IsNullOrEmpty (conditionInfo.popupPictureFileName)) {
					EventWorldMapMediator.havePopup = true;

					uiState.popupComplete.prefixPic.Add (conditionInfo.popupPictureFileName);
				}

				if (!string.IsNullOrEmpty (conditionInfo.directPopupPictureFileName)) {
					uiState.popupComplete.prefixPic.Add (conditionInfo.directPopupPictureFileName);
					EventWorldMapMediator.havePopup = true;
				}
			}
		
		}
		// prefixPic is appended to and not cleared here, so pictures queued earlier by other code
		// also trigger the dispatch.
		if (uiState.popupComplete.prefixPic.Count > 0) {
			managedViewEvent.Dispatch("!ShowPopupComplete");
		}
	}

	private void CheckPopupConditionsReward(List<ActivityConfig.ActivityMapData.PopupCondition> conditions)
	{
		IUser userService = ModelInstance.Instance.user;
		for (int i = 0; i < conditions.Count; ++i) {
			ActivityConfig.ActivityMapData.PopupCondition conditionInfo = conditions [i];
			// The first-reward flag picks the first mail and direct reward lists, the same choice
			// the picture step made.
			if (conditionInfo.isGetFirstReward) {
				AddRewardMails (conditionInfo.firstRewardMailsID);
				AddDirectPopupReward (conditionInfo.firstdirectPopupRewardID);
			} else {
				AddRewardMails (conditionInfo.rewardMailsID);
				AddDirectPopupReward (conditionInfo.directPopupRewardID);
			}
		}
	}

	private void AddDirectPopupReward(List<string> rewardID)
	{
		// Ids are strings from config; a non-numeric one is logged and skipped while the rest are
		// still granted.
		foreach (var id in rewardID) {
			int rewardId;
			if (int.TryParse (id, out rewardId)) {
				IReward reward = ModelInstance.Instance.rewardDic.GetItemByID (rewardId);
			
				// Granted at once with showConfirm false, so no generic confirm follows, though
				// head and banner types still open their own dialog.
				OnReceiveAwardWithConfirm (reward, false);
			
			} else {
				Alsanor.Hex4.Log.Error ("ActiivtyConfig GetPopupConditionInfo error: invalid rewardID.", string.Empty);
			}

		}
	}

	/// <summary>
	/// Applies one reward to the user by reward.type, saves the user, then shows a confirm when
	/// showConfirm is true. Branches are tested in order, so a type above 100 reaches the boost
	/// branch only if none of the helper checks before it matched.
	/// </summary>
	private void OnReceiveAwardWithConfirm (IReward reward,bool showConfirm)
	{
		IUser userService = ModelInstance.Instance.user;
		IPitayaService pitayaService = ModelInstance.Instance.pitayaService as IPitayaService;
		ICommonConfirm commonConfirmContext = ModelInstance.Instance.commonConfirmContext as ICommonConfirm;
		ILocalizationService localizationService = ModelInstance.Instance.localizationService as ILocalizationService;
		ManagedViewEventSignal managedViewEvent = ModelInstance.Instance.managedViewEvent as ManagedViewEventSignal;
		IGachaItemDic gachaItemDic = ModelInstance.Instance.gachaItemDic as IGachaItemDic;
		SaveUserSignal saveUser = ModelInstance.Instance.saveUser as SaveUserSignal;
		UpdateEventShopCurrency updateEventCurrency = ModelInstance.Instance.updateEventCurrency as UpdateEventShopCurrency;
		IBuyBoostsEnvironment buyBoostsEnvironment = ModelInstance.Instance.buyBoostsEnvironment;
		BuyBoostsSignal buyBoost = ModelInstance.Instance.buyBoost as BuyBoostsSignal;
		IBoostPurchase boostPurchase = ModelInstance.Instance.boostPurchase;
		int num = reward.num;
		if (reward.type == 0) {
			// Currency and coin changes go through syncEcnomicLaw, tagged with MailR followed by
			// the reward id.
			pitayaService.syncEcnomicLaw(userService.HandleCurrency(num), "MailR" + reward.id);
		}
		else if (reward.type == 1) {
			userService.energy += num;
		} else if(reward.type == 4)
		{
			userService.friendPoint+= num;
		}
		else if(reward.type == 5)
		{
			userService.friendPoint+= num;
		}
		else if(reward.type == 2)
		{
			//coin in pitaya userinfo
			pitayaService.syncEcnomicLaw(userService.HandleCoin(0, 0, num), "MailR" + reward.id);
		}
		else if(reward.type == 3)
		{
			userService.gachaData.gachaTicket += num;
		}
		else if(Reward.IsSpecialTicket(reward.type))
		{
			// Special tickets are tested before the event currency types, so a type matching both
			// counts as a ticket.
			userService.gachaData.AddSpeiciTicket(reward.type, reward.num);
		}
		else if(reward.type == 21 || reward.type == 81 || reward.type == 78)
		{
			userService.eventShopData.AddEventCurrency(reward.type, num);
			updateEventCurrency.Dispatch ();
		}
		else if(reward.type == 7)
		{
			userService.add_heart_limit += num;
		}
		else if(RewardHelper.IsInfiniteHeart(reward.type))
		{
			int minutes = ModelInstance.Instance.infiniteItemList.GetInfiniteHeartMinutes(reward.type);
			userService.AddInfiniteHeartEndDateTime(minutes); 
		}
		else if(RewardHelper.IsAvatarHead(reward.type))
		{
			//save the gift head
			showConfirm = false;
			// showConfirm is cleared because this branch opens its own dialog. The head id is the
			// type modulo 1000, e.g. a type of 3012 stores head 12; HasDuplicateHeadOrBanner uses
			// the same reduction.
			userService.AddGiftHead(reward.type % 1000);
			commonConfirmContext.Reset();
			commonConfirmContext.descLabel = localizationService.GetText(reward.desc_key);
			commonConfirmContext.icon = reward.icon; 
			commonConfirmContext.num = num;
			commonConfirmContext.btnLabel = localizationService.GetText("code_ok");
			commonConfirmContext.state = 1;
			managedViewEvent.Dispatch("!ShowCommonView");
		}
		else if(RewardHelper.IsAvatarBanner(reward.type))
		{
			showConfirm = false;
			// Banners are stored once, by type as a string; the dialog opens even when the banner
			// was already owned.
			if (!userService.totalBanners.Contains(reward.type.ToString()))
			{
				userService.totalBanners.Add (reward.type.ToString());
			} 
			commonConfirmContext.Reset();
			commonConfirmContext.descLabel = localizationService.GetText(reward.desc_key);
			commonConfirmContext.icon = reward.icon;
			commonConfirmContext.num = num;
			commonConfirmContext.btnLabel = localizationService.GetText("code_ok");
			commonConfirmContext.state = 1;
			managedViewEvent.Dispatch("!ShowCommonView");
		}
		else if(reward.type == 8)
		{
			// reward.item must hold a numeric avatar id, since int.Parse throws otherwise; an id
			// of 0 or below, or an avatar already owned, is left alone.
			int avatarID = int.Parse(reward.item);
			List<int> allAvatars = userService.gachaData.GetAllItems();
			if(avatarID > 0 && !allAvatars.Contains(avatarID))
			{
				int poolID = gachaItemDic.GetThemeIDByID (avatarID);
				if (poolID >= 0) 
				{
					userService.gachaData.AddGachaItemOfPool (poolID, avatarID);
				} 
				else 
				{
					UnityEngine.Debug.LogError("Mail avatar item has no pool ,item id is "+ avatarID);			
				}
			}
		}
		else if(reward.type > 100)
		{
			//boost
			buyBoostsEnvironment.completeHandler = null;
			// completeHandler is cleared and boostPurchase.type set before the dispatch, so the
			// signal works on this reward's boost type.
			boostPurchase.type = (BoostType)reward.type;
			buyBoost.Dispatch (num, false);
		}
		// The user is saved for every reward, even one whose type matched no branch.
		saveUser.Dispatch (false);

		// show confirm
		if (!showConfirm) {
			return;
		}
		commonConfirmContext.Reset();
		commonConfirmContext.descLabel = localizationService.GetText(reward.desc_key);
		commonConfirmContext.icon = reward.icon;
		commonConfirmContext.num = num;
		commonConfirmContext.btnLabel = localizationService.GetText("code_ok");
		commonConfirmContext.state = 1;
		managedViewEvent.Dispatch("!ShowCommonView");
	}

	private void AddRewardMails(List<string> mails)
	{
		IUser userService = ModelInstance.Instance.user;
		for (int i = 0; i < mails.Count; ++i) {
			string mailID = mails [i];
			// A mail is skipped only when it would give a head or banner already owned; mails with
			// unknown ids or rewards are still added.
			if (!HasDuplicateHeadOrBanner (mailID)) {
				userService.AddLocalMail (mailID);
			}
		}
	}

	private bool HasDuplicateHeadOrBanner (string mailID)
	{
		LocalMailData mail = ModelInstance.Instance.localMailDic.GetMailByID (mailID);
		if (mail == null) {
			return false;
		}
		IReward reward = ModelInstance.Instance.rewardDic.GetItemByID (mail.reward_id);
		if (reward == null) {
			return false;
		}
		// Banners compare by type string and heads by type modulo 1000, matching how
		// OnReceiveAwardWithConfirm stores them.
		if (RewardHelper.IsAvatarBanner (reward.type)) {
			return ModelInstance.Instance.user.totalBanners.Contains (reward.type.ToString ());
		}
		if (RewardHelper.IsAvatarHead (reward.type)) {
			return ModelInstance.Instance.user.GetGiftHeadList ().Contains (reward.type % 1000);
		}
		return false;
	}

	private void SavePopupConditionsToUserData (List<ActivityConfig.ActivityMapData.PopupCondition> conditions)
	{
		IUser userService = ModelInstance.Instance.user;
		IActivityConfig activityConfigService = ModelInstance.Instance.acitivtyConfigService;
		int activityType = activityConfigService.eventMapId;
		for (int i = 0; i < conditions.Count; ++i) {
			ActivityConfig.ActivityMapData.PopupCondition conditionInfo = conditions [i];
			List<string> ids = null;
			// Creates and registers this event map's id list on first use, so later adds persist
			// on the user.
			if (!userService.mapActivityPopupIDs.TryGetValue (activityType, out ids)) {
				ids = new List<string> ();
				userService.mapActivityPopupIDs.Add (activityType, ids);
			}
			string popupId = conditionInfo.popupID.ToString ();
			// Builds the id exactly as GetPopupCleardConditions does; a mismatch would let the
			// same condition pay out again.
			if (conditionInfo.IsPopupConditionType (ActivityConfig.ActivityMapData.PopupCondition.ConditionType.CleardLevelIDRange) && LevelType.IsSerialLevel(conditionInfo.clearedLevelIDRangeMin - 1)) {
				popupId += DateTime.Now.ToString ("yyyy-MM-dd");
			}
			if (ids.Contains (popupId)) {
				UnityEngine.Debug.LogError ("WorldMapActivityLevel SavePopupConditionsToUserData error: has added popup id=" + conditionInfo.popupID);
			} else {
				ids.Add (popupId);
			}
		}
		ModelInstance.Instance.saveUser.Dispatch(false);
	}


	private List<string> GetHasBeenClearedPopupIDs(int activityType)
	{
		List<string> popupIds = null;
		// Returns the stored list itself when present; when absent, a new empty list that is not
		// stored on the user.
		ModelInstance.Instance.user.mapActivityPopupIDs.TryGetValue (activityType, out popupIds);
		if (popupIds == null) {
			popupIds = new List<string> ();
		}

		return popupIds;
	}

	private List<int> GetHasBeenGetRewardLevelIDs(int activityType)
	{
		IActivityConfig activityConfigService = ModelInstance.Instance.acitivtyConfigService;
		IUser userService = ModelInstance.Instance.user;
		List<int> levelIds = new List<int> ();
		// Each stored id is looked up in config; only range conditions that are still fully
		// cleared contribute, giving their last level id. Checking the range also rewrites
		// isGetFirstReward on serial conditions.
		List<string> hasBeenClearedPopupIds = GetHasBeenClearedPopupIDs (activityType);
		for (int i = 0; i < hasBeenClearedPopupIds.Count; ++i) {
			ActivityConfig.ActivityMapData.PopupCondition conditionInfo = 
				activityConfigService.GetPopupConditionInfo (activityType, hasBeenClearedPopupIds[i]);

			if (conditionInfo != null) {
				if (conditionInfo.IsPopupConditionType (ActivityConfig.ActivityMapData.PopupCondition.ConditionType.CleardLevelIDRange)) {
					if (IsClearedAllLevelByRange (conditionInfo, conditionInfo.clearedLevelIDRangeMin, conditionInfo.clearedLevelIDRangeMax)) {
						levelIds.Add (conditionInfo.clearedLevelIDRangeMax);
					}
				}
			}
		}
		return levelIds;
	}

	private List<int> GetClearedLevelIDConditionLevelIDs(int activityType)
	{
		List<int> levelIds = new List<int> ();
		// Range-end level ids of every range condition for the event map, whatever its state;
		// empty when config has none.
		Dictionary<string, ActivityConfig.ActivityMapData.PopupCondition> conditions =ModelInstance.Instance.acitivtyConfigService.GetPopupConditionsInfo(activityType);
		if (conditions != null) {
			foreach (KeyValuePair<string, ActivityConfig.ActivityMapData.PopupCondition> pair in conditions) {
				if (pair.Value.IsPopupConditionType (ActivityConfig.ActivityMapData.PopupCondition.ConditionType.CleardLevelIDRange)) {
					levelIds.Add (pair.Value.clearedLevelIDRangeMax);
				}
			}
		}
		return levelIds;
	}

	/// <summary>
	/// Stars and serial records are indexed one below the level id, so min 3 and max 5 checks
	/// indices 2, 3 and 4; with min above max no index is checked and the range counts as cleared.
	/// </summary>
	private bool IsClearedAllLevelByRange(ActivityConfig.ActivityMapData.PopupCondition conditionInfo, int minLevelID, int maxLevelID)
	{
		IUser userService = ModelInstance.Instance.user;
		bool hasClearedAllLevel = true;
		if (LevelType.IsSerialLevel(minLevelID - 1)) {
			bool isFirstReward = false;
			// The serial loop does not stop early, because it must also see whether any index in
			// the range is a first clear.
			for (int i = minLevelID - 1; i < maxLevelID; i++) {
				if (!ModelInstance.Instance.uIState.serialLevel.IsSerialLevelClear (i)) {
					hasClearedAllLevel = false;
				}
				if (ModelInstance.Instance.uIState.serialLevel.IsFirstSerialLevelClear (i)) {
					isFirstReward = true;
				}
			}
			// Written onto the shared config object, where the popup and reward steps read it
			// later.
			conditionInfo.isGetFirstReward = isFirstReward;
		}else {
			for(int i = minLevelID - 1; i < maxLevelID; i++) {
				int mStars = userService.GetStars(i);
				// Regular levels stop at the first index with no stars.
				if(mStars <= 0) {
					hasClearedAllLevel = false;
					break;
				}
			}		
		}
		return hasClearedAllLevel;
	}
}
