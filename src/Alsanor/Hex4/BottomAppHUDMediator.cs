/*
 * Mediator for the bottom HUD bar: it turns the view's button events into screen requests sent
 * through managedViewEvent, and fills the view from user progress, configs and activity data.
 * WireUp attaches handlers to view events and app signals, and TearDown detaches them. RefreshView
 * is the main refresh path and updates missions, stars, avatar, gacha tip and event entries. After
 * that, RefreshAdView sets the rewarded video button from an estimated server clock. That clock is
 * serverDate plus real time elapsed since gameTimeOfLastSynServer, both held on pitayaService and
 * set by RespGetServerDate.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Alsanor.Hex4
{
	public class BottomAppHUDMediator : ManagedMediator<IBottomAppHUDView>
	{
		/// <summary>
		/// Injected dependencies; the handlers below read them without null checks.
		/// </summary>
		[Inject]
		public IUser user { get; set; }

		[Inject]
		public UpdateMailSignal updateMaiSignal { get; set; }

		[Inject]
		public ILevelList levelList { get; set; }

		[Inject]
		public IThemeLevelList themeList { get; set; }

		[Inject]
		public IMiniCharDic miniCharDic { get; set; }

		[Inject]
		public IUnlockConfigList unlockConfig { get; set; }

		[Inject]
		public GetNewAvatarSignal getNewAvatarSignal { get; set; }

		[Inject]
		public IMissionConfigList missionConfigs { get; set; }

		[Inject]
		public RefreshMissionSignal refreshMissionSignal { get; set; }

		[Inject]
		public UpdateWorldMapStartLevel updateWorldMapStartLevel { get; set; }

		[Inject]
		public ICharacterInfoList avatarList { get; set; }

		[Inject]
		public UpdateAvatarProfileSignal updateAvatarProfileSignal { get; set; }

		[Inject]
		public RefreshGachaTipSignal refreshGachaTipSignal { get; set; }

		[Inject]
		public UpdateAppUISignal updateAppUI { get; set; }

		[Inject]
		public TrackBoostSignalCrossContex trackBoostCorssContex { get; set; }

		[Inject]
		public TrackBoostSignal trackBoostSignal { get; set; }

		[Inject]
		public IUIState uiState { get; set; }

		[Inject]
		public IPricing pricing { get; set; }

		[Inject]
		public IActivityConfig activity { get; set; }

		[Inject]
		public ICommonConfirm commonConfirmContext { get; set; }

		[Inject]
		public UpdateEventShopCurrency updateEventCurrency { get; set; }

		[Inject]
		public Pitaya.Services.IPitayaService pitayaService { get; set; }

		[Inject]
		public SaveUserSignal saveUser { get; set; }

		[Inject]
		public SocialIDLoginStatusChangedSignal socialIDLoginStatusChanged { get; set; }

		[Inject]
		public MissionDoneSignal missionDone { get; set; }

		[Inject]
		public IAdConfigDic adConfigDic { get; set; }

		[Inject]
		public IRewardDic rewardDic { get; set; }

		[Inject]
		public IRewardHelper rewardHelper { get; set; }

		/// <summary>
		/// Handlers added here hold references to this mediator, so TearDown removes them using the
		/// same method groups to stop signals calling into a hidden view.
		/// </summary>
		protected override void WireUp()
		{
			view.onShowInbox += ShowInbox;
			view.onShowBoostShop += ShowBoostShop;
			view.onGacha += OnGacha;
			view.onAvatar += OnAvatar;
			view.onMission += OnMission;
			view.onPuzzle += OnPuzzle;
			view.onFriend += OnFriend;
			view.onSetting += OnSetting;
			view.onEventIn += OnEventIn;
			view.onEventOut += OnEventOut;
			view.onEventShop += OnEventShop;
			view.onJumpTheme += OnJumpTheme;
			view.onVedioAdFinish += OnVedioAdFinish;
			view.onShowVedioAd += OnShowVedioAd;
			view.onClickDiamondPackagesShopCallBack += OnClickDiamondPackagesShop;
            view.onOfficialRank += OnOfficialRank;
            updateEventCurrency.AddListener (onUpdateEventCurrency);
			getNewAvatarSignal.AddListener (OnGetNewAvatar);
			refreshMissionSignal.AddListener (RefreshMissionNum);
			updateWorldMapStartLevel.AddListener (OnUpdateWorldMapStartLevel);
			updateAvatarProfileSignal.AddListener (OnUpdateAvatarProfile);
			refreshGachaTipSignal.AddListener (RefreshGachaTip);
			updateAppUI.AddListener (RefreshUI);
			trackBoostCorssContex.AddListener(OnCrossContexTrackBoost);
			socialIDLoginStatusChanged.AddListener(OnSocialIDLoginStatusChanged);
		}

		protected override void TearDown()
		{
			view.onShowInbox -= ShowInbox;
			view.onShowBoostShop -= ShowBoostShop;
			view.onGacha -= OnGacha;
			view.onAvatar -= OnAvatar;
			view.onPuzzle -= OnPuzzle;
			view.onSetting -= OnSetting;
			view.onMission -= OnMission;
			view.onEventIn -= OnEventIn;
			view.onEventOut -= OnEventOut;
			view.onEventShop -= OnEventShop;
			view.onJumpTheme -= OnJumpTheme;
			view.onVedioAdFinish -= OnVedioAdFinish;
			view.onShowVedioAd -= OnShowVedioAd;
			view.onClickDiamondPackagesShopCallBack -= OnClickDiamondPackagesShop;
            view.onOfficialRank -= OnOfficialRank;
            updateEventCurrency.RemoveListener (onUpdateEventCurrency);
			getNewAvatarSignal.RemoveListener (OnGetNewAvatar);
			refreshMissionSignal.RemoveListener (RefreshMissionNum);
			updateWorldMapStartLevel.RemoveListener (OnUpdateWorldMapStartLevel);
			updateAvatarProfileSignal.RemoveListener (OnUpdateAvatarProfile);
			refreshGachaTipSignal.RemoveListener (RefreshGachaTip);
			updateAppUI.RemoveListener (RefreshUI);
			trackBoostCorssContex.RemoveListener(OnCrossContexTrackBoost);
			socialIDLoginStatusChanged.RemoveListener(OnSocialIDLoginStatusChanged);
		}

		/// <summary>
		/// RefreshView also calls this with the current login state, so a mission entry is
		/// dispatched on every refresh while logged in, not only when the state changes.
		/// </summary>
		private void OnSocialIDLoginStatusChanged(bool isLogin)
		{
			if(isLogin)
			{
				missionDone.Dispatch(new MissionVO(13, 0, 1,true));
			}
		}

		/// <summary>
		/// Fills the shared common popup from the reward of ad config 1 and then opens it. All ad
		/// bookkeeping happens in the confirm callback, and only after an ad has actually been
		/// started.
		/// </summary>
		private void OnShowVedioAd()
		{
			IAdConfig adConfig = adConfigDic.GetAdConfig(1);
			IReward reward = rewardDic.GetItemByID(adConfig.rewardID);

			commonConfirmContext.descLabel = localizationService.GetText(reward.desc_key);
			commonConfirmContext.icon = reward.icon;
			commonConfirmContext.num = reward.num;
			commonConfirmContext.btnLabel = localizationService.GetText("popupnotice_confirm");
			commonConfirmContext.state = 1;
			commonConfirmContext.showCloseBtn = true;
			commonConfirmContext.callback = () =>
			{
				// If no ad service exists or no ad is ready, the callback returns here, so no
				// mail, count or timestamp is recorded.
				if (AdService.Instance != null && AdService.Instance.IsAdReady())
				{
					// Music and sound are muted while the ad plays; OnVedioAdFinish restores the
					// user's own settings.
					audioService.SetUserPreferences(false, false);
					view.ConfirmShowVedioAd();
					// The ad starts 0.2 seconds later on the main thread, after the view has
					// handled ConfirmShowVedioAd.
					Loom.QueueOnMainThread(()=>
						{
							AdService.Instance.PlayAd("HUD");
						}, 0.2f);
					// The analytics call is wrapped so an exception there cannot stop the reward
					// and counter updates below.
					try
					{
						Dictionary<string, string> eventValues = new Dictionary<string, string>();
						eventValues.Add("af_quantity", reward.num.ToString());
						AppsFlyer.trackRichEvent("af_get_diamonds_by_watch_video_ad", eventValues);
					}
					catch(Exception)
					{
						Debug.LogError("AppsFlyer:trackRichEvent Error");
					}
				}
				else
				{
					return;
				}

				user.AddLocalMail(adConfig.mid, -1);

				// Estimated server time is the last synced serverDate plus seconds elapsed since
				// that sync. For example, a sync at realtime 100 with serverDate 12:00:00, read at
				// realtime 160, gives 12:01:00.
				DateTime dateTime = pitayaService.serverDate.AddSeconds(Time.realtimeSinceStartup - pitayaService.gameTimeOfLastSynServer);
				DateTime nextTime = dateTime.AddSeconds(adConfig.interval);

				// RefreshAdView reads this string back with DateTime.Parse, so the written format
				// and the parsed format must stay compatible.
				user.lastVedioAdDateTime = dateTime.ToString();
				user.lastVedioAdTimes += 1;
				saveUser.Dispatch(false);
				// Once the day's count reaches adConfig.times the button is disabled. Otherwise it
				// stays active with a next time interval seconds ahead, e.g. an interval of 300
				// after 12:01:00 gives 12:06:00.
				if(user.lastVedioAdTimes >= adConfig.times)
				{
					view.SetVedioAdActive(false, dateTime, dateTime);
				}
				else
				{
					view.SetVedioAdActive(true, dateTime, nextTime);
				}
			};

			commonConfirmContext.state = 1;
			managedViewEvent.Dispatch("!ShowCommonView");
		}

		/// <summary>
		/// Undoes the mute applied before the ad started.
		/// </summary>
		private void OnVedioAdFinish()
		{
			audioService.SetUserPreferences(user.hasMusic, user.hasSound);
		}

		/// <summary>
		/// Hides the view by deactivating its GameObject and then dispatches worldMapDragSignal.
		/// </summary>
		protected override void OnHide()
		{
			WireableView view = (WireableView)_managedView.currentView;
			view.gameObject.SetActive(false);

			worldMapDragSignal.Dispatch();
		}

		private void OnCrossContexTrackBoost(TrackBoosts.TrackBoostData boostTrackData)
		{
			trackBoostSignal.Dispatch(boostTrackData);
		}
		
		/// <summary>
		/// Plays the click sound and asks for the theme jump screen scoped to this screen id.
		/// </summary>
		public void OnJumpTheme()
		{
			audioService.Play(AudioId.NeutralButton, true);
			managedViewEvent.Dispatch(_screenId + "!ShowThemeJump");
		}

		/// <summary>
		/// While a LoadingHandler instance exists the bar is only hidden. The ad reset and the
		/// login check at the end run in both cases.
		/// </summary>
		public override void RefreshView()
		{
			if(LoadingHandler.CurrentInstance != null)
			{
				view.HideWhenLoading();
			}
			else
			{
				view.ShowAfterLoading();
				view.Refresh();
				updateMaiSignal.Dispatch();
				ShowNewTip();
				ShowStarNum();
				// The new-day check runs before RefreshMissionNum so the badge count reflects any
				// daily reset.
				user.missionData.CheckIsNewDay(missionConfigs);
				RefreshMissionNum();
				view.UnlockEntry(unlockConfig, user.maxLevelIndex);
				view.SetPuzzleNew(user.hasPuzzleNew, user.HasSharePuzzleAward());
				RefreshAvatar();
				RefreshGachaTip();
				view.eventShopCurrency = user.eventShopData.GetEventCurrency(activity.eventShopEventID);
				view.SetEventShopActivity(activity);
				view.SetActivity(activity);
				// The event button and event purchase state depend on whether the event world map
				// is on the screen stack.
				view.SetEventBt(uiFlow.screenStack.Contains ("EventWorldMap"));
				// The event entry shows as new while the event area start level has zero stars.
				view.SetEventNew( user.GetStars(LevelType.EVENT_AREAR_START_LEVEL) == 0);
				view.SetDiamondPackagesShop(activity.isDiamondPackagesShopOpened, ShouldShowDiamondShopSale());
			}

			// The ad button starts disabled and is turned on again only by RefreshAdView when ads
			// are enabled.
			view.SetVedioAdActive(false, DateTime.Now, DateTime.Now);
			if(adConfigDic.IsAdOn())
			{
				// When not connected, a server date request is sent. RefreshAdView still runs at
				// once with the stored serverDate and runs again from RespGetServerDate after a
				// successful sync.
				if(pitayaService.isServerConect)
				{
					
				}
				else
				{
					pitayaService.getServerDate(RespGetServerDate);
				}
				RefreshAdView();
			}

			OnSocialIDLoginStatusChanged(pitayaService.IsLoggedIn());
        }

		/// <summary>
		/// Handles the server date reply. Only status 200 updates the clock. content is treated as
		/// seconds, multiplied to milliseconds for conversion and shifted by nine hours. Any parse
		/// failure is logged and leaves the stored clock unchanged.
		/// </summary>
		private void RespGetServerDate(string json)
		{
			try
			{
				Alsanor.Foundation.Json.JSONNode jsonObj = Alsanor.Foundation.Json.JSON.Deserialize(json);
				int status = jsonObj.GetInt("status", 0);
				if(status == 200)
				{
					long result = jsonObj.GetLong("content", 0);
					pitayaService.serverDate = pitayaService.DateTimeFromUnixTimestampMillis(result * 1000).AddHours(9);
					// Recording the realtime of this sync lets later code estimate the current
					// server time by adding the elapsed seconds.
					pitayaService.gameTimeOfLastSynServer = Time.realtimeSinceStartup;
					pitayaService.isServerConect = true;
					RefreshAdView();
				}
			}
			catch(Exception e)
			{
				Log.Warning("Failed to parse getServerTime : " + json, e.Message);
			}
		}

		/// <summary>
		/// Decides the video ad button state. With no recorded watch it is active. On the same day
		/// as the last watch it is disabled at the cap, otherwise active until last watch plus
		/// interval. On a later day the count resets and it is active. If the current time is
		/// earlier than the last watch, it is disabled.
		/// </summary>
		private void RefreshAdView()
		{
			DateTime curServerDate = pitayaService.serverDate;
			DateTime dateTime = curServerDate.AddSeconds(Time.realtimeSinceStartup - pitayaService.gameTimeOfLastSynServer);
			IAdConfig adConfig = adConfigDic.GetAdConfig(1);
			if(string.IsNullOrEmpty(user.lastVedioAdDateTime))
			{
				view.SetVedioAdActive(true, dateTime, dateTime);
			}
			else
			{
				// If the stored string fails to parse, this fallback of two days before serverDate
				// is used, which always takes the different-day branch and resets the count.
				DateTime dataLastWatchVideo = pitayaService.serverDate.AddDays(-2);
				try
				{
					dataLastWatchVideo = DateTime.Parse(user.lastVedioAdDateTime);
				}
				catch(Exception) 
				{
				}

				// Comparing yyyyMMdd strings compares calendar days and ignores the time of day.
				if(dateTime.ToString("yyyyMMdd") == dataLastWatchVideo.ToString("yyyyMMdd"))
				{
					if(user.lastVedioAdTimes >= adConfig.times)
					{
						view.SetVedioAdActive(false, dateTime, dateTime);
					}
					else
					{
						// Example: last watch at 10:00 with interval 600 gives 10:10. At 10:05 the
						// button is active with a 10:10 target; from 10:10 on the target is the
						// current time.
						DateTime _nextTime = dataLastWatchVideo.AddSeconds(adConfig.interval);
						if(dateTime >= _nextTime)
						{
							view.SetVedioAdActive(true, dateTime, dateTime);
						}
						else
						{
							view.SetVedioAdActive(true, dateTime, _nextTime);
						}
					}
				}
				else
				{
					// A current time earlier than the recorded watch means the clock is behind the
					// stored value, so the button stays disabled.
					if(dateTime<dataLastWatchVideo)
					{
						view.SetVedioAdActive(false, dateTime, dateTime);
					}
					else
					{
						user.lastVedioAdTimes = 0;
						// The reset count is saved after 0.2 seconds on the main thread, while the
						// view is updated at once.
						Loom.QueueOnMainThread(()=>
							{
								saveUser.Dispatch(false);
							}, 0.2f);
						view.SetVedioAdActive(true, dateTime, dateTime);
					}
				}
			}
		}

		/// <summary>
		/// Re-reads the event shop currency for the configured event id when the currency signal
		/// fires.
		/// </summary>
		private void onUpdateEventCurrency()
		{
			view.eventShopCurrency = user.eventShopData.GetEventCurrency(activity.eventShopEventID);
		}

		private void RefreshUI(){
			view.SetPuzzleNew(user.hasPuzzleNew, user.HasSharePuzzleAward());
			RefreshGachaTip();
		}

		private void RefreshGachaTip()
		{
			// The tip shows when coins cover two gacha pulls or any normal or special ticket is
			// held. For example, with a cost of 100, 200 coins show it and 199 coins with no
			// tickets do not.
			view.ShowGachaTip(user.coin >= pricing.gachaCoinCost * 2 || user.gachaData.gachaTicket > 0 || user.gachaData.specialTicketNum > 0);
		}

		private void RefreshMissionNum()
		{
			// The badge number is the sum of claimable rewards across the daily and the regular
			// mission lists.
			int maxMissionNum = user.missionData.GetRewardCount(missionConfigs.DailyMissionConfigs) + user.missionData.GetRewardCount(missionConfigs.MissionConfigs);
			view.RefreshMissionNum(maxMissionNum);
		}

		/// <summary>
		/// Uses the event area start level when the event map is on the screen stack, after
		/// updating the activity's start level id; otherwise it uses the user's current map start
		/// level.
		/// </summary>
		private void ShowStarNum()
		{
			int startLevel = 0;
			if(uiFlow.screenStack.Contains ("EventWorldMap"))
			{
				WorldMapActivity.updateStartLevelId (activity);
				startLevel = LevelType.EVENT_AREAR_START_LEVEL;
			}
			else
			{
				startLevel = user.currentMapStartLevel;
			}
			OnUpdateWorldMapStartLevel(startLevel);
		}

		private void OnUpdateWorldMapStartLevel(int startLevel)
		{
			int rarStar = GetStarsOfTheme(startLevel);
			IThemeLevel theme = themeList.getThemeByLevel(startLevel);
			view.SetStarNum(rarStar, theme, startLevel);
		}

		/// <summary>
		/// Sums stars for the theme containing mapStartLevel, from its start_level up to but
		/// excluding the next theme's start_level. The last theme has no upper bound. For example,
		/// with themes starting at 0, 20 and 40, level 25 sums levels 20 to 39.
		/// </summary>
		private int GetStarsOfTheme(int mapStartLevel)
		{
			IThemeLevel theme = themeList.getThemeByLevel(mapStartLevel);
			int nextThemeIndex = themeList.themeLevels.IndexOf(theme) + 1;
			if(nextThemeIndex >= themeList.themeLevels.Count)
			{
				return GetStarsOfLevelRange(theme.start_level, int.MaxValue);
			}
			else
			{
				IThemeLevel nextTheme = themeList.themeLevels[nextThemeIndex];
				return GetStarsOfLevelRange(theme.start_level, nextTheme.start_level);
			}
		}

		/// <summary>
		/// Event level ids are shifted by EVENT_BASE_LEVEL to index eventLevelStars. A start past
		/// the list gives 0, and the loop stops at the list end, so an int.MaxValue end is safe.
		/// </summary>
		int GetEventStarsOfLevelRange(int start, int end)
		{
			start = start - LevelType.EVENT_BASE_LEVEL;
			end = end - LevelType.EVENT_BASE_LEVEL;
			List<int> stars = user.eventLevelStars;
			if (start >= stars.Count)
			{
				return 0;
			}
			
			int result = 0;
			for (int i = start; i < stars.Count && i < end; ++i)
			{
				result += stars[i];
			}
			
			return result;
		}
		
		/// <summary>
		/// The range is routed to the event star list when start is an event level, so both ends of
		/// a range must come from the same level space.
		/// </summary>
		int GetStarsOfLevelRange(int start, int end)
		{
			if(LevelType.IsEventLevel(start))
			{
				return GetEventStarsOfLevelRange(start, end);
			}

			List<int> stars = user.levelStars;
			if (start >= stars.Count)
			{
				return 0;
			}
			
			int result = 0;
			for (int i = start; i < stars.Count && i < end; ++i)
			{
				result += stars[i];
			}
			
			return result;
		}

		private void ShowInbox()
		{
			audioService.Play(AudioId.NeutralButton, true);
			managedViewEvent.Dispatch("!ShowInbox");
		}

		private void ShowBoostShop()
		{
			audioService.Play(AudioId.NeutralButton, true);
			managedViewEvent.Dispatch("!ShowItemShop");
		}

		private void OnAvatar()
		{
			audioService.Play(AudioId.NeutralButton, true);
			managedViewEvent.Dispatch(_screenId + "!ShowAvatar");
		}

		/// <summary>
		/// Until maxLevelIndex reaches the unlock level, a state 8 popup with a no-op callback
		/// shows the unlock level instead of opening the gacha screen.
		/// </summary>
		private void OnGacha()
		{
			int entryUnlockLevel = unlockConfig.GetUnlockLevel(UnlockEntryType.GachaEntry);
			if (entryUnlockLevel > user.maxLevelIndex)
			{
				commonConfirmContext.descLabel = localizationService.GetText("unlock_popup_tips_gacha", entryUnlockLevel);
				commonConfirmContext.state = 8;
				commonConfirmContext.callback = () => {};
				managedViewEvent.Dispatch ("!ShowCommonView");
			}
			else
			{
				managedViewEvent.Dispatch (_screenId + "!ShowGacha");
			}
		}

		private void OnPuzzle()
		{
			int entryUnlockLevel = unlockConfig.GetUnlockLevel(UnlockEntryType.PuzzleEntry);
			if (entryUnlockLevel > user.maxLevelIndex)
			{
				commonConfirmContext.descLabel = localizationService.GetText("unlock_popup_tips_puzzle", entryUnlockLevel);
				commonConfirmContext.state = 8;
				commonConfirmContext.callback = () => {};
				managedViewEvent.Dispatch ("!ShowCommonView");
			}
			else
			{
				// Once unlocked, the event puzzle screen is chosen when the event world map is on
				// the stack; otherwise the normal puzzle screen opens.
				if (uiFlow.screenStack.Contains ("EventWorldMap")) {
					managedViewEvent.Dispatch ("!ShowEventPuzzle");
				} else {
					managedViewEvent.Dispatch ("!ShowPuzzle");
				}
			}
		}

		private void OnFriend()
		{
			audioService.Play(AudioId.NeutralButton, true);
			managedViewEvent.Dispatch(_screenId + "!ShowRank");
		}

		/// <summary>
		/// Leaving the event map resets the remembered event map index, shows the normal map's star
		/// count and clears the level service's event flag before the map change is requested.
		/// </summary>
		private void OnEventOut()
		{
			EventWorldMapView.lastMapIndex = -1;
			audioService.Play(AudioId.NeutralButton, true);
			OnUpdateWorldMapStartLevel (user.currentMapStartLevel);
			ModelInstance.Instance.levelListService.isInEventMap = false;
			managedViewEvent.Dispatch(_screenId + "!ShowChangeMap");
		}

		private void OnEventShop()
		{
			audioService.Play(AudioId.NeutralButton, true);
			managedViewEvent.Dispatch(_screenId + "!ShowEventShop");
		}

        private void OnOfficialRank()
        {
            audioService.Play(AudioId.NeutralButton, true);
            managedViewEvent.Dispatch("!ShowOfficialRank");
        }

		/// <summary>
		/// Entering the event map points the level service at the event start level and clears its
		/// serial levels before the map change is requested. The star display is also updated for
		/// the event area.
		/// </summary>
		private void OnEventIn()
		{
			int entryUnlockLevel = unlockConfig.GetUnlockLevel(UnlockEntryType.EventEntry);

			if (entryUnlockLevel > user.maxLevelIndex)
			{
				commonConfirmContext.descLabel = localizationService.GetText("unlock_popup_tips_event", entryUnlockLevel);
				commonConfirmContext.state = 8;
				commonConfirmContext.callback = () => {};
				managedViewEvent.Dispatch ("!ShowCommonView");
			}
			else
			{
				EventWorldMapView.lastMapIndex = -1;
				EventWorldMapMediator.haveEnteredEvent = false;
				WorldMapActivity.updateStartLevelId (activity);
				OnUpdateWorldMapStartLevel(LevelType.EVENT_AREAR_START_LEVEL);
				ModelInstance.Instance.levelListService.currentLevelIndex = LevelType.EVENT_AREAR_START_LEVEL;
				ModelInstance.Instance.levelListService.serialLevelLevels = null;
				ModelInstance.Instance.levelListService.isInEventMap = true;
				managedViewEvent.Dispatch(_screenId + "!ShowChangeMap");
			}
		}

		/// <summary>
		/// After the shop opens, the first open on a local calendar day records the time, saves it
		/// and removes the sale marker, so the marker returns on the next day.
		/// </summary>
		private void OnClickDiamondPackagesShop()
		{
			int entryUnlockLevel = unlockConfig.GetUnlockLevel(UnlockEntryType.DiamondPackagesShopEntry);
			if (entryUnlockLevel > user.maxLevelIndex)
			{
				commonConfirmContext.descLabel = localizationService.GetText("unlock_popup_tips_event", entryUnlockLevel);
				commonConfirmContext.state = 8;
				commonConfirmContext.callback = () => {};
				managedViewEvent.Dispatch ("!ShowCommonView");
			}
			else
			{
				ModelInstance.Instance.managedViewEvent.Dispatch("!ShowDiamondPackagesShop");
				if(ShouldShowDiamondShopSale())
				{
					user.todayFirstOpenDiamondShopTime = System.DateTime.Now.ToBinary();
					saveUser.Dispatch(false);
					view.SetDiamondPackagesShop(activity.isDiamondPackagesShopOpened, false);
				}
			}
		}
		/// <summary>
		/// Returns true unless the stored first-open time falls on today's local date.
		/// </summary>
		private bool ShouldShowDiamondShopSale()
		{
			DateTime now = System.DateTime.Now;
			return System.DateTime.FromBinary(user.todayFirstOpenDiamondShopTime).Date == now.Date ? false : true;
		}

		private void OnSetting()
		{
			audioService.Play(AudioId.NeutralButton, true);
			managedViewEvent.Dispatch(_screenId + "!ShowSettings");
		}

		private void OnMission()
		{
			audioService.Play(AudioId.NeutralButton, true);
			managedViewEvent.Dispatch(_screenId + "!ShowMission");
		}

		/// <summary>
		/// Only positive ids turn the avatar tip on; this handler never turns it off.
		/// </summary>
		void OnGetNewAvatar(int newAvatarID)
		{
			if (newAvatarID > 0)
			{
				view.SetAvatarTip (true);
			}
		}
		
		private void ShowNewTip()
		{
		}
		
		/// <summary>
		/// Shows the current fight avatar by id and turns on the tip when the UI state holds a
		/// pending new avatar id. GetCharacterByID is expected to return a character, since its id
		/// is read without a check.
		/// </summary>
		private void RefreshAvatar()
		{
			ICharacterInfo charInfo = avatarList.GetCharacterByID(user.avatarData.currentFightAvatarID);
			view.SetAvatar (charInfo.id.ToString ());

			int newAvatarId = uiState.avatarState.getNewAvatarID;

			if (newAvatarId > 0) {
				view.SetAvatarTip (true);
			}
		}

		/// <summary>
		/// Redraws the avatar from the user's current fight avatar, ignoring the id the signal
		/// passes.
		/// </summary>
		void OnUpdateAvatarProfile (int avatarID)
		{
			ICharacterInfo charInfo = avatarList.GetCharacterByID(user.avatarData.currentFightAvatarID);
			view.SetAvatar (charInfo.id.ToString ());
		}
	}
}
