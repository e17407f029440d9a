/*
 * Drives the world map screen. WireUp attaches view, Facebook and signal handlers, and TearDown
 * detaches the same set. Each RefreshView either finishes a loading transition or runs the full
 * return-to-map sequence: activity config, music crossfade, unlock flags, one-time server syncs
 * and friend markers. Taps on levels go through ClickHandleStartLevel and the lock-level path. The
 * unlock animation callback goes through HandleStartLevel and DoHandleStartLevel, which may show
 * unlock events, an avatar unlock, rate-us or feature-unlock popups instead of starting a level.
 * These paths share state through _checkUnlock, _autostartNextLevel, _retryLevel,
 * newUnlockAvatarID and map_unlock_level, which OnCheckLevelUnlock and the view handlers set and
 * the start path consumes.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Pitaya;
using Pitaya.Services;
using UnityEngine.UI;
using Alsanor.ThreadSafe;
using strange.extensions.injector.api;
using Alsanor;
using Alsanor.Foundation.Json;
namespace Alsanor.Hex4 {
	public class WorldMapMediator : ManagedMediator<IWorldMapView> {
		/// <summary>
		/// -1 means no retry. The value is copied from uiState.worldMap.retryLevel in
		/// OnCheckLevelUnlock and reset in OnRemove. When it is 0 or more, AvatarReachedTarget
		/// starts this level instead of the current one.
		/// </summary>
		private int _retryLevel = -1;
		/// <summary>
		/// Number of levels per map page. RefreshViewMap and OnUnlockLevel use it to test whether
		/// the saved page still contains the max level. OnUndoReachNextMap uses it to detect the
		/// last page.
		/// </summary>
		public const int LEVEL_NUM_PER_MAP = 12;
		[Inject]
		public ILevelList levelList { get; set; }

		[Inject]
		public IUser user { get; set; }

		[Inject]
		public IUIState uiState { get; set; }

		[Inject]
		public UnlockEntrySignal unlockEntrySignal { get; set; }
		
		[Inject]
		public IFacebookService facebookService {get;set;}
		
		[Inject]
		public CurrentLevelIndexChangedSignal currentLevelIndexChanged {get;set;}
		
		[Inject]
		public IImageCachingService imageCachingService {get;set;}

		[Inject]
		public IBuyCurrencyEnvironment buyCurrencyEnvironment {get;set;}

		[Inject]
		public ISocial social {get;set;}
		
		[Inject]
		public ILevelUnlockList levelUnlockList {get;set;}

		[Inject]
		public IPitayaService pitaya {get;set;}
		
		[Inject]
		public CommonSignal commonSignal {get;set;}

		[Inject]
		public IThemeLevelList themeList { get; set; }

		[Inject]
		public IMiniCharDic miniCharDic { get; set; }
		
		[Inject]
		public SaveUserSignal saveUserdata {get;set;}
		
		[Inject]
		public IUnlockConfigList unlockConfig {get;set;}

		[Inject]
		public ICommonConfirm commonConfirmContext { get; set; }

		[Inject]
		public CommonTutorialSignal commonTutorialSignal { get; set; }

		[Inject]
		public ForceWorldMapDragSignal forceWorldMapDragSignal { get; set; }

		[Inject]
		public UpdateWorldMapStartLevel updateWorldMapStartLevel {get;set;}

		[Inject]
		public ICharacterInfoList avatarDic {get;set;}

		[Inject]
		public TrackFunnelSignal trackFunnel {get;set;}

		[Inject]
		public UpdateMailSignal updateMail {get;set;}

		[Inject]
		public ICommandBucketService commandBucketService {get;set;}

		[Inject]
		public ExecuteGMCommandSignal executeGMCommandSignal {get;set;}

		[Inject]
		public ISettings settings {get;set;}

		[Inject]
		public INoticeList noticeList {get;set;}

		[Inject]
		public StartAppSignal startAppSignal {get;set;}

		[Inject]
		public UpdateGachaDataSignal updateGachaData {get;set;}

		[Inject]
		public IConfigService configService {get;set;}

		[Inject]
		public IUnlockConfigList unlockConfigList {get;set;}

		[Inject]
		public UnlockLevelSignal unlockLevelSignal {get;set;}

		[Inject]
		public IActivityConfig activityConfig {get;set;}

		[Inject]
		public ILoginActivityConfigList loginActivityConfigList {get;set;}

		[Inject]
		public ICornerAnimList cornerAnimList {get;set;}

		[Inject]
		public SaveUserSignal saveUser {get;set;}

		[Inject]
		public JumpToLevelSignal jumpLevelSignal {get;set;}

		[Inject]
		public ISkillDic skillDic {get;set;}

		[Inject]
		public ICustomLevelDic customLevelDic {get;set;}

		[Inject]
		public ICallBackActivityConfig callBackActivityConfig {get;set;}

        [Inject]
        public IMainLineRewardConfigList mainLineRewardConfigList { get; set; }

        /// <summary>
        /// Copied from uiState in OnCheckLevelUnlock. DoHandleStartLevel starts the next level only
        /// while this is true and no popup took over, and then clears it.
        /// </summary>
        bool _autostartNextLevel = false;
		/// <summary>
		/// One-shot flag. RefreshViewMap reads it to lock the UI for 2.5s, animate and play the
		/// stage sound, then sets it back to false so a later refresh does not repeat the
		/// animation.
		/// </summary>
		bool _animateUnlock = false;

		/// <summary>
		/// Names of UI parts that asked ForceSetWorldMapDrag to block map dragging. SetWorldMapDrag
		/// enables dragging only when this list is empty.
		/// </summary>
		List<string> selfManagedUI = new List<string>();

		/// <summary>
		/// Every handler added here is removed in TearDown. A new subscription needs a matching
		/// removal there, or the handler keeps firing after this mediator is removed.
		/// </summary>
		protected override void WireUp() {

			commandBucketService.onCheckNewCommands += ExecuteGMCommand;

			view.onLevelClicked += LevelClicked;
			view.onUnlockAnimationFinished += AvatarReachedTarget;

			//mini roadMap
			view.onLevelLockClicked += LevelLockClicked;
			view.onRefreshMiniLevel += OnRefreshMiniLeve;
			view.onMiniLevelClick += OnMiniLevelClick;
			view.onRefreshCorner += OnRefreshCorner;
			view.onMiniLockClick += OnMiniLockClick;
			view.onGotMini += OnGotMini;
			view.onShowMiniLevelView += OnShowMiniLevel;
			view.onDelayAction += OnDelayAction;
			view.onApplicationQuit += OnApplicationQuit;
			view.onForceSetWorldMapDrag += ForceSetWorldMapDrag;
			view.onCornerAnimationStop += OnCornerAnimationStop;

			view.onReachLockLevel += View_onReachLockLevel;
			view.onUndoReachNextMap += OnUndoReachNextMap;

			facebookService.onLogin += OnFacebookLogIn;
			facebookService.onLogout += OnFacebookStateChange;
			facebookService.basicDataService.onBasicDataUpdate += OnFacebookStateChange;
			// Basic data updates trigger two handlers: the login-state check and a full refetch of
			// friend markers.
			facebookService.basicDataService.onBasicDataUpdate += RefreshFriendsOnMap;

			startAppSignal.AddListener(StartApp);

			commonSignal.AddListener (ResetLevelButton);

			unlockEntrySignal.AddListener (OnEntryUnlock);

			view.comingSoonText = localizationService.GetText ("ui_worldmap_coming_soon");

			worldMapDragSignal.AddListener(SetWorldMapDrag);
			forceWorldMapDragSignal.AddListener(ForceSetWorldMapDrag);

			view.updateCurrentMapLevelNum += UpdateLevelNum;

			unlockLevelSignal.AddListener(OnUnlockLevel);

			// These services are handed to the view directly, before any RefreshView call uses
			// them.
			view.audioService = audioService;
			view.activityConfig = activityConfig;

			view._cornerAnimList = cornerAnimList;

			jumpLevelSignal.AddListener(OnJumpLevel);
		}

		private void OnMapLoaded(){

		}

		protected override void TearDown() {

			commandBucketService.onCheckNewCommands -= ExecuteGMCommand;

			view.onLevelClicked -= LevelClicked;
			view.onLevelLockClicked -= LevelLockClicked;
			view.onUnlockAnimationFinished -= AvatarReachedTarget;

			view.onRefreshMiniLevel -= OnRefreshMiniLeve;
			view.onRefreshCorner -= OnRefreshCorner;
			view.onMiniLevelClick -= OnMiniLevelClick;
			view.onMiniLockClick -= OnMiniLockClick;
			view.onGotMini -= OnGotMini;
			view.onShowMiniLevelView -= OnShowMiniLevel;
			view.onDelayAction -= OnDelayAction;
			view.onApplicationQuit -= OnApplicationQuit;
			view.onForceSetWorldMapDrag -= ForceSetWorldMapDrag;
			view.onCornerAnimationStop -= OnCornerAnimationStop;

			view.onReachLockLevel -= View_onReachLockLevel;
			view.onUndoReachNextMap -= OnUndoReachNextMap;

			facebookService.onLogin -= OnFacebookLogIn;
			facebookService.onLogout -= OnFacebookStateChange;
			facebookService.basicDataService.onBasicDataUpdate -= OnFacebookStateChange;
			facebookService.basicDataService.onBasicDataUpdate -= RefreshFriendsOnMap;

			startAppSignal.RemoveListener(StartApp);
			
			unlockEntrySignal.RemoveListener (OnEntryUnlock);

			commonSignal.RemoveListener (ResetLevelButton);

			worldMapDragSignal.RemoveListener(SetWorldMapDrag);
			forceWorldMapDragSignal.RemoveListener(ForceSetWorldMapDrag);

			view.updateCurrentMapLevelNum -= UpdateLevelNum;

			unlockLevelSignal.RemoveListener(OnUnlockLevel);

			jumpLevelSignal.RemoveListener(OnJumpLevel);

		}

		/// <summary>
		/// The start level is taken as given, without the page-window check that RefreshViewMap
		/// applies. maxLv clamps user.maxLevelIndex to the last configured level: with
		/// settings.maxLevel 300 and maxLevelIndex 305, maxLv is 299.
		/// </summary>
		void OnJumpLevel(int themeStartLv){
			int maxLv = user.maxLevelIndex>settings.maxLevel - 1 ?settings.maxLevel - 1:user.maxLevelIndex;
			int mapStartLv = themeStartLv;
			user.currentMapStartLevel = mapStartLv;
			view.UpdateLevelProgress( mapStartLv, maxLv, user.levelStars.ToArray( ), _animateUnlock, user.newLevelIndex , user.newLevelStars,user.max_lock_level);
            RefreshUserHead();
            RefreshMainLineReward();
		}

		/// <summary>
		/// The notice appears only when the next page would start at or past the last level. With
		/// maxLevel 300, start 288 gives 288+12=300 and shows it, while start 276 gives 288 and
		/// does not.
		/// </summary>
		void OnUndoReachNextMap(int mapStartLevel){
			if(mapStartLevel + LEVEL_NUM_PER_MAP >= settings.maxLevel){
				// Reset clears fields left over from an earlier popup before this one is filled
				// in.
				commonConfirmContext.Reset( );
				commonConfirmContext.descLabel = localizationService.GetText("out_of_map");
				commonConfirmContext.titleLabel = string.Empty;
				commonConfirmContext.icon = string.Empty;
				commonConfirmContext.state = ( int )COMMON_VIEW_STATE.BACK_GOBACK;
				managedViewEvent.Dispatch("!ShowCommonView");
			}
		}

		protected override void OnHide() {
			WireableView managedViewWireableView = ( WireableView )_managedView.currentView;
			managedViewWireableView.gameObject.SetActive( false );
			
			// worldMapDragSignal is handled by SetWorldMapDrag (added in WireUp), so drag state is
			// re-evaluated after hiding.
			worldMapDragSignal.Dispatch( );
		}

		protected override void OnEsc() {
			// The quit prompt appears only when the screen stack is exactly the bare world map
			// with both HUDs and finger gestures are enabled. A confirm quits the application.
			if ( uiFlow.screenStack.Equals( "WorldMap|BottomAppHUD|AppHUD" ) && view.GetFingerGesture( ) ) {
				commonConfirmContext.btnLabel = localizationService.GetText("code_yes");
				commonConfirmContext.cancleBtnLabel = localizationService.GetText("code_no");
				commonConfirmContext.descLabel = localizationService.GetText("quit_game_confirm");
				commonConfirmContext.titleLabel = string.Empty;
				commonConfirmContext.callback = delegate(){
					UnityEngine.Application.Quit();
				};
				commonConfirmContext.state = ( int )COMMON_VIEW_STATE.QUIT;
				managedViewEvent.Dispatch("!ShowCommonView");
			}
		}

		void OnApplicationQuit(){
			// Forwards the view's quit request to escSignal, except while NGUI reports loading.
			if(!NGUITools.IsLoading){
				escSignal.Dispatch();
			}
		}


		void ExecuteGMCommand(){
			executeGMCommandSignal.Dispatch();
		}
		
		/// <summary>
		/// Two branches. When a loading screen exists, the map is rebuilt behind it and home is
		/// shown 0.5s later. Otherwise the full return-to-map sequence runs. The official rank
		/// reward check at the end runs in both cases.
		/// </summary>
		public override void RefreshView() {

			view.maxLevelNum = settings.maxLevel;

			if(LoadingHandler.CurrentInstance != null){
				LoadingProgress.Instance.SetMaxProgress(1);
				LoadingProgress.Instance.SetProgress(1);
				view.HideWhenLoading();
				Loom.QueueOnMainThread(delegate {
					LoadingHandler.CurrentInstance.HideLoading();
					managedViewEvent.Dispatch("!ShowHome");
				},0.5f);
				RefreshViewMap();
			}else{
				activityConfig.Update(pitaya.activityArray);
				// Notices are updated only when the server supplied a notice config.
				if(pitaya.jsonNoticeConfig != null)
					noticeList.UpdateByServerDate(pitaya.jsonNoticeConfig, pitaya.nowDate);

				pitaya.SyncActivityConfig();

				skillDic.UpdateActivityConfig(activityConfig.GetActivity(7));
				customLevelDic.UpdateActivityConfig(activityConfig.GetActivity(6));

				Application.targetFrameRate = 60;

				view.ShowAfterLoading();
				// A player who has not cleared any level is sent straight into level 0 after 1.5s,
				// with the UI locked for the same time. Anyone else gets the Story track faded
				// out.
				if(user.maxLevelIndex == 0){
					if(NGUIMask.CurrentInstance != null){
						NGUIMask.CurrentInstance.LockUI(1.5f);
					}
					Loom.QueueOnMainThread(delegate{ 
						levelList.currentLevelIndex = 0;
						currentLevelIndexChanged.Dispatch();
						managedViewEvent.Dispatch("!StartLevel");
					},1.5f);
				}else{
					audioService.FadeOut(MusicStreamId.Story);
				}
				// Crossfades into WorldMap from the first playing track found, in the order Game,
				// Chrismas_Game, Chrismas_WorldMap. Story is the fallback.
				if(audioService.IsPlay(MusicStreamId.Game))
					audioService.Crossfade(MusicStreamId.Game,MusicStreamId.WorldMap);
				else 
					if(audioService.IsPlay(MusicStreamId.Chrismas_Game)){
						audioService.Crossfade(MusicStreamId.Chrismas_Game,MusicStreamId.WorldMap);
					}else if(audioService.IsPlay(MusicStreamId.Chrismas_WorldMap)){
						audioService.Crossfade(MusicStreamId.Chrismas_WorldMap,MusicStreamId.WorldMap);
					}else 
						audioService.Crossfade(MusicStreamId.Story,MusicStreamId.WorldMap);
				// Must run before RefreshViewMap, because it loads _animateUnlock from uiState and
				// RefreshViewMap consumes that flag.
				OnCheckLevelUnlock();
				commandBucketService.GetGMCommand( );
				SetWorldMapDrag();
				RefreshViewMap();
				// The lambda captures a local copy. The purchase handler reopens the world map
				// whether the purchase result is true or false.
				ManagedViewEventSignal managedViewEvent_ = managedViewEvent;
				buyCurrencyEnvironment.completeHandler = delegate(bool result) {
					managedViewEvent_.Dispatch("!ShowWorldMap");
				};

				// Guarded once per mediator instance, since OnRemove does not reset syncUserData.
				// The last level's stars and score are sent: with levelStars [3,2,1],
				// current_level is 3 and level_stars is 1.
				if(!syncUserData){
					syncUserData = true;
					if(user.levelStars.Count > 0){
						syncUserStars(user.levelStars.Count,user.levelStars[user.levelStars.Count - 1],user.levelScores[user.levelScores.Count - 1]);
					}else{
						syncUserStars(0,0,0);
					}
				}

				// One-time check per mediator instance. Its result, shouldShowCallBack, is read
				// later by ShowPopupNotice.
				if(!_hasCheckedCallBackOldPlayer){
					_hasCheckedCallBackOldPlayer = true;
					CheckCallBackOldPlayer();
				}

				// The check-in syncs run once per mediator instance. syncCheckInData's callback
				// ends by queuing ShowPopupNotice, which chains the popups.
				if( !isSyncCheckIn ){
					isSyncCheckIn = true;
					syncCheckInData();
					syncEventCheckinData();
					syncCheckAllData();
				}

				// Sets newUnlockAvatarID, which DoHandleStartLevel reads when the player returns
				// from a newly reached level.
				UpdateLevelOpenAvatar();
				
				ShowFriendsOnMap();
				
				view.Refresh( );

			}

			// officialRankReward is split on '&'. Part 0 is a comma-separated list of mail ids and
			// part 1 is a yyyyMMdd date. Equal-length yyyyMMdd strings compare in date order, so
			// the reward is granted after that day, or on that day once the hour reaches the
			// activity's over_time hour. Claiming is keyed by the activity's over_time date, so
			// each activity pays out once, and the user is saved after granting.
			if(!String.IsNullOrEmpty(user.officialRankReward)){
				if(!user.HaveGetOfficialRankReward(user.GetCurrentOfficialRankActivity().over_time.Date.ToString("yyyyMMdd"))){
					var rewardInfo = user.officialRankReward.Split('&');
					DateTime dt = ModelInstance.Instance.pitayaService.nowDate;
					string date = dt.ToString("yyyyMMdd");
					if(date.CompareTo(rewardInfo[1])>0 || (date.CompareTo(rewardInfo[1]) == 0 && ModelInstance.Instance.pitayaService.nowDate.Hour >= user.GetCurrentOfficialRankActivity().over_time.Hour)){
						if(!String.IsNullOrEmpty(rewardInfo[0])){
							var mails = rewardInfo[0].Split(',');
							foreach(var item in mails){
								if(!String.IsNullOrEmpty(item)){
									user.AddLocalMail(item);
								}
							}
						}
						user.RemoveOfficialRewardReady();
						user.GetOfficialRankReward(user.GetCurrentOfficialRankActivity().over_time.Date.ToString("yyyyMMdd"));
						Log.Info("~~~~~~~~get official rank reward");
						saveUserdata.Dispatch(true);
					}
				}
			}
		}

		/// <summary>
		/// AddAvatarByID's return value becomes newUnlockAvatarID. A value above 0 makes
		/// DoHandleStartLevel show the avatar unlock instead of starting a level.
		/// </summary>
		void UpdateLevelOpenAvatar(){
			newUnlockAvatarID = 0;
			List<int> openAvatarIds = avatarDic.GetOpenAvatarIDByLevel(user.maxLevelIndex);
			newUnlockAvatarID = user.avatarData.AddAvatarByID(openAvatarIds);
		}
		
		/// <summary>
		/// Clears only the per-visit flags. The one-time sync guards keep their values.
		/// </summary>
		public override void OnRemove(){
			selfManagedUI.Clear();
			_autostartNextLevel = false;
			_checkUnlock = false;
			_retryLevel = -1;
			base.OnRemove();
		}

		/// <summary>
		/// Choosing the page start: with no saved start (0 or less) maxLv is used. If maxLv lies
		/// inside the saved page, start to start+11, maxLv is also used. Otherwise the saved start
		/// is kept. With saved start 24, maxLv 30 gives 30 (30 ≤ 35), and maxLv 40 gives 24.
		/// </summary>
		void RefreshViewMap(){
			if(_animateUnlock){
				NGUIMask.CurrentInstance.LockUI(2.5f);
			}

			int maxLv = user.maxLevelIndex>settings.maxLevel - 1 ?settings.maxLevel - 1:user.maxLevelIndex;
			int mapStartLv = 0;
			if(user.currentMapStartLevel <= 0){
				mapStartLv = maxLv;
			}else{
				if(maxLv <= user.currentMapStartLevel + LEVEL_NUM_PER_MAP - 1){
					mapStartLv = maxLv;
				}else{
					mapStartLv = user.currentMapStartLevel;
				}
			}


			// When that level has a pinning corner animation and a new level was just reached, the
			// map is drawn one level back with no animation and no new-level data. OnEntryUnlock
			// has a matching pinned branch that draws the full update before starting the level.
			if(IsPinMapAfterCornerAnim(mapStartLv) && user.newLevelIndex > 0){
				view.UpdateLevelProgress( mapStartLv-1, mapStartLv-1, user.levelStars.ToArray( ), false,0,0,user.max_lock_level);
			}else{
				view.UpdateLevelProgress( mapStartLv, maxLv, user.levelStars.ToArray( ), _animateUnlock, user.newLevelIndex , user.newLevelStars,user.max_lock_level);
			}


			RefreshUserHead();
            RefreshMainLineReward();

			if( _animateUnlock ) {
				audioService.Play(AudioId.MoveNextStage);
			}
			_animateUnlock = false;

			// When the last result earned stars, the star sound plays 0.8s later. OnDelayAction
			// clears newLevelStars so later refreshes stay silent.
			if(user.newLevelStars > 0){
				Loom.QueueOnMainThread(delegate {
					audioService.Play(AudioId.MapStarGet);
				}, 0.8f);
			}
			
		}

		/// <summary>
		/// The view reports page changes here. The new start is stored on the user and rebroadcast.
		/// </summary>
		void UpdateLevelNum(int startLevel){
			user.currentMapStartLevel = startLevel;
			updateWorldMapStartLevel.Dispatch(user.currentMapStartLevel);
		}

		void LevelClicked( int index ) {
			audioService.Play( AudioId.NeutralButton );
			ClickHandleStartLevel(index);
		}

		void LevelLockClicked( int index ){
			audioService.Play( AudioId.NeutralButton );
			ClickHandleLockLevel(index);
		}

		/// <summary>
		/// A start is allowed when index ≤ maxLevelIndex, for any index in CI builds, or for any
		/// index below settings.maxLevel in Staging builds. The Log.Assert range check runs only
		/// after that passes, because &amp;&amp; short-circuits. Returns true only when a start was
		/// dispatched.
		/// </summary>
		bool ClickHandleStartLevel(int index){
			bool can = false;
			if((index <= user.maxLevelIndex || BuildEnvironmentService.type == BuildEnvironmentTypeId.CI ||
			    (BuildEnvironmentService.type == BuildEnvironmentTypeId.Staging && !(index > settings.maxLevel - 1)))
			   && Log.Assert(index < levelList.levels.Count,"Try to start level with out of range index = " + index,string.Empty )){

				levelList.currentLevelIndex = index;
				currentLevelIndexChanged.Dispatch();
				managedViewEvent.Dispatch("!StartLevel");
				can = true;
			}
			return can;
		}

		/// <summary>
		/// Levels with a corner animation do nothing here. DoHandleStartLevel is reached for them
		/// only through OnEntryUnlock.
		/// </summary>
		void HandleStartLevel(int index){
			if(HasCornerAnim(index)){
				return ;
			}
			DoHandleStartLevel(index);
		}

		bool HasCornerAnim(int index){
			ICornerAnim corner = cornerAnimList.GetCornerAnimByLevel(index);
			if(corner != null){
				return true;
			}
			return false;
		}

		bool IsPinMapAfterCornerAnim(int index){
			ICornerAnim corner = cornerAnimList.GetCornerAnimByLevel(index);
			if(corner != null && corner.pinMap){
				return true;
			}
			return false;
		}

		/// <summary>
		/// Priority chain. The first three checks apply only right after a new level was reached
		/// (newLevelIndex &gt; 0): a pending unlock event, a pending map_unlock_level, then an
		/// avatar unlock. Failing those, rate-us, then the entry-unlock popup, then autostart. The
		/// early returns leave newLevelIndex set. Every other path clears it at the end.
		/// </summary>
		bool DoHandleStartLevel(int index){
			bool can = false;
			
			bool canStart = index <= user.maxLevelIndex || BuildEnvironmentService.type == BuildEnvironmentTypeId.CI ||
			     (BuildEnvironmentService.type == BuildEnvironmentTypeId.Staging && !(index > settings.maxLevel - 1));
			
			// The unlock and rate-us lookups are keyed by the player's max level, not by the level
			// being started.
			int lastMaxLevelIndex = user.maxLevelIndex;
			
			// CheckUnlockEvent returns true only for "welcome" and "login_tip". It marks any named
			// event executed, so each event fires at most once.
			if(user.newLevelIndex > 0 && CheckUnlockEvent(lastMaxLevelIndex)){
				return can;
			}
			
			// A lock-level reached on the map takes precedence. It is cleared, and this one start
			// is skipped.
			if(user.newLevelIndex > 0 && map_unlock_level > 0){
				map_unlock_level = 0;
				return false;
			}
			
			// Shows the avatar unlock instead of starting the level. newUnlockAvatarID is cleared
			// only when the start check passes.
			if(newUnlockAvatarID > 0 && user.newLevelIndex > 0){
				if(canStart
				   && Log.Assert(index < levelList.levels.Count,"Try to start level with out of range index = " + index,string.Empty )){
					levelList.currentLevelIndex = index;
					newUnlockAvatarID = 0;
					currentLevelIndexChanged.Dispatch();
					managedViewEvent.Dispatch("!Avatar_Unlock");
				}
			}
			else if (!ShowRateUs( lastMaxLevelIndex ) && !ShowEntryUnlock( lastMaxLevelIndex ) && _autostartNextLevel ) {
				if(canStart
				   && Log.Assert(index < levelList.levels.Count,"Try to start level with out of range index = " + index,string.Empty )){
					levelList.currentLevelIndex = index;
					currentLevelIndexChanged.Dispatch();
					managedViewEvent.Dispatch("!StartLevel");
					can = true;
				}
				// Autostart is cleared even when the start check failed, so it is attempted only
				// once.
				_autostartNextLevel = false;
			}
			
			user.newLevelIndex = 0;
			
			return can;
			
		}


		/// <summary>
		/// Clamps the current index to the playable maximum: current 310 with maxLv 299 becomes
		/// 299. On a pinned corner the map is updated first and the start runs 0.8s later.
		/// </summary>
		void OnEntryUnlock() {
			int index = levelList.currentLevelIndex;
			int maxLv = user.maxLevelIndex>settings.maxLevel - 1 ?settings.maxLevel - 1:user.maxLevelIndex;
			index = index > maxLv ? maxLv : index;

			if(IsPinMapAfterCornerAnim(index)){
				view.UpdateLevelProgress( index, maxLv, user.levelStars.ToArray( ), _animateUnlock, user.newLevelIndex , user.newLevelStars,user.max_lock_level);
				Loom.QueueOnMainThread(()=>{
					DoHandleStartLevel(index);
				},0.8f);
			}else{
				DoHandleStartLevel(index);
			}
		}

		bool ShowRateUs( int index ) {
			// Shows once per arming of _checkUnlock, and only when the max level equals the
			// configured rate-us level. On a mismatch the flag stays armed for ShowEntryUnlock.
			if ( !_checkUnlock || settings.showRateUsAfterLevel != index ) {
				return false;
			}
			
			_checkUnlock = false;
			
			commonConfirmContext.descLabel = localizationService.GetText("common_tips_survey_invite");
			commonConfirmContext.icon = "rate_us";
			commonConfirmContext.state = ( int )COMMON_VIEW_STATE.RATE_US;
			// Confirming grants the survey mail and opens the rate-us URL.
			commonConfirmContext.callback = delegate(){
				user.AddLocalMail("survey_award");
				Application.OpenURL( settings.rateUsURL );
			};
			
			managedViewEvent.Dispatch( "!ShowCommonView" );
			
			return true;
			
		}

		/// <summary>
		/// Returns false without marking when the config is missing, already executed or unnamed.
		/// Any named event is marked executed, including unknown names that return false.
		/// </summary>
		bool CheckUnlockEvent( int index ) {
			IUnlockConfig unlockEvent = unlockConfig.GetUnlockConfig(index);
			if(unlockEvent == null || unlockEvent.executed){
				return false;
			}
			string eventName = unlockEvent.eventName;
			if(string.IsNullOrEmpty(eventName)){
				return false;
			}
			bool can = true;
			switch (eventName) {
			case "welcome":
				managedViewEvent.Dispatch("!ShowCornerTreasure");
				break;
			case "login_tip":
				break;
			default:
				can = false;
				break;
			}
			unlockEvent.executed = true;
			return can;
		}
		
		/// <summary>
		/// Consumes _checkUnlock on its first call even when no config exists. A config with an
		/// empty desc starts its tutorial directly if one is named and shows nothing otherwise. A
		/// desc shows a popup that starts the tutorial on confirm.
		/// </summary>
		bool ShowEntryUnlock( int index ) {
			if ( !_checkUnlock ) {
				return false;
			}
			
			_checkUnlock = false;
			
			IUnlockConfig unlock = unlockConfig.GetUnlockConfig(index);
			if(unlock == null || unlock.executed){
				return false;
			}
			unlock.executed = true;

			if(unlock.desc == string.Empty){
				if(unlock.tutorialName != string.Empty){
					commonTutorialSignal.Dispatch(unlock.tutorialName);
					return true;
				}
				return false;
			}
			commonConfirmContext.descLabel = localizationService.GetText(unlock.desc);
			commonConfirmContext.icon = unlock.pic;
			commonConfirmContext.num = 0;
			commonConfirmContext.state = ( int )COMMON_VIEW_STATE.ENTRY_UNLOCK_FEAUTURE;
			commonConfirmContext.callback = delegate(){

				if(unlock.tutorialName != string.Empty){
					commonTutorialSignal.Dispatch(unlock.tutorialName);
				}
			};
			
			managedViewEvent.Dispatch("!ShowCommonView");
			
			if ( unlock.id == 2 ) {
				trackFunnel.Dispatch(1251 ,"mission unlocked" );
			}

			return true;
		}
		/// <summary>
		/// max_lock_level only grows: level 5 against a stored 8 keeps 8, and level 10 raises it to
		/// 10. Lock numbers map to level index minus one, as in ClickHandleLockLevel. Gestures are
		/// re-enabled and the level starts after 1.4s, just past the 1.3s UI lock.
		/// </summary>
		void OnUnlockLevel(int level){
			int lastLockLevel = user.max_lock_level;
			user.max_lock_level = level <= lastLockLevel?lastLockLevel:level;
			saveUserdata.Dispatch (true);
			NGUIMask.CurrentInstance.LockUI(1.3f);
			
			// Same page-start selection as RefreshViewMap.
			int maxLv = user.maxLevelIndex>settings.maxLevel - 1 ?settings.maxLevel - 1:user.maxLevelIndex;
			int mapStartLv = 0;
			if(user.currentMapStartLevel <= 0){
				mapStartLv = maxLv;
			}else{
				if(maxLv <= user.currentMapStartLevel + LEVEL_NUM_PER_MAP - 1){
					mapStartLv = maxLv;
				}else{
					mapStartLv = user.currentMapStartLevel;
				}
			}
			
			view.UpdateLevelProgress( mapStartLv, maxLv, user.levelStars.ToArray( ), true, 0 , user.newLevelStars,user.max_lock_level);
			view.SetFingerGesture( false );
			Loom.QueueOnMainThread(()=>{
				view.SetFingerGesture(true);
				ClickHandleStartLevel(level - 1);
			},1.4f);
		}
		
		/// <summary>
		/// With maxLevelIndex 20: lock 15 starts level 14 and raises max_lock_level to 15 if lower.
		/// Lock 21 starts level 20 if max_lock_level is already at least 21, and otherwise opens
		/// the unlock screen because 20 ≥ 20. Lock 25 with nothing unlocked does nothing. Always
		/// returns true.
		/// </summary>
		bool ClickHandleLockLevel(int index){
			if(user.maxLevelIndex >= index){
				map_unlock_level = 0;
				ClickHandleStartLevel(index - 1);
				if(index > user.max_lock_level){
					user.max_lock_level = index;
				}
			}else if(user.max_lock_level >= index){
				map_unlock_level = 0;
				ClickHandleStartLevel(index - 1);
			}else if(user.maxLevelIndex >= index - 1){
				uiState.unlockLevel.currentUnlockLevel = index;
				managedViewEvent.Dispatch("!ShowLevelUnlock");
			}
			return true;
		}

		/// <summary>
		/// Ignored while the unlock screen is in the LEVELING state. Otherwise the index is
		/// recorded so DoHandleStartLevel skips the next start after a new level.
		/// </summary>
		void View_onReachLockLevel(int index){
			if(uiState.unlockLevel.state != ( int )UNLOCKLEVEL_STATE.LEVELING){
				map_unlock_level = index;
				uiState.unlockLevel.currentUnlockLevel = index;
				managedViewEvent.Dispatch("!ShowLevelUnlock");
			}
		}
		
		/// <summary>
		/// Copies the one-shot flags out of uiState.worldMap and resets it, so each flag is used on
		/// one refresh only. Also arms _checkUnlock for the rate-us and entry-unlock checks.
		/// </summary>
		void OnCheckLevelUnlock(){
			_animateUnlock = uiState.worldMap.unlockNewLevel;
			_autostartNextLevel = uiState.worldMap.autoStartNextLevel;
			_retryLevel = uiState.worldMap.retryLevel;
			
			uiState.worldMap.Reset( );
			
			_checkUnlock = true;
		}

		void ResetLevelButton(string key,object value){
			// Only "ChangeHead" acts. "ResetLevelBt" and unknown keys are ignored.
			switch(key){
			case "ResetLevelBt":
				break;
			case "ChangeHead":
				view.SetUserPicture(null,user.head);
				break;
			}
		}

		void AvatarReachedTarget( ) {
			view.SetFingerGesture( true );
			
			// The level starts only while this screen is visible. The retry level, if set, wins
			// over the current level.
			bool visible = uiFlow.GetViewState( _screenId ) == UIFlow.ViewState.Visible;

			if(visible){
				if(_retryLevel >= 0) {
					HandleStartLevel(_retryLevel);
				} else {
					StartCurrentLevel( );
				}	
			}

			
		}
		
		/// <summary>
		/// Set by UpdateLevelOpenAvatar. Above 0, an avatar was unlocked at the current max level
		/// and is still unannounced.
		/// </summary>
		int newUnlockAvatarID = 0;
		
		void StartCurrentLevel() {
			
			HandleStartLevel(levelList.currentLevelIndex);
		}


		void OnFacebookLogIn() {
			// The login mail is granted only on the first Facebook login, guarded by
			// hasLoginFacebook.
			if (!user.hasLoginFacebook) {
				user.hasLoginFacebook = true;
				user.AddLocalMail("facebook_login",-1);
			}
			OnFacebookStateChange();
		}
		
		void OnFacebookStateChange() {

			// LoggedIn refreshes the map when it is visible and sends friend ids. NotLoggedIn
			// removes friend pictures. Other states do nothing.
			if(facebookService.state == FacebookState.LoggedIn){
				if (_viewState == UIFlow.ViewState.Visible) {
					RefreshView();
				}
				SyncFacebookFriendIds();
			} else if(facebookService.state == FacebookState.NotLoggedIn) {
				view.RemoveFriendPictures();
			}
		}

		void UpdateUserPicture( ) {
			// The cached image key is "fb" plus the user id. The picture is updated only when that
			// image is cached.
			Sprite sprite = imageCachingService.GetImage( "fb" + facebookService.userId );
			if ( sprite != null ) {
				view.SetUserPicture( sprite,user.head );
			}
		}

		void RefreshUserHead() {
            view.SetUserPicture(null, user.head);
        }

        /// <summary>
        /// Builds a level-to-icon map for every configured reward level not yet rewarded, skipping
        /// levels whose config lookup returns null. The view receives the whole map on each
        /// refresh.
        /// </summary>
        void RefreshMainLineReward() {
            var data = new Dictionary<int, string>();
            foreach (var mainLineRewardLevel in mainLineRewardConfigList.DicMainLineRewardConfig.Keys) {
                if (!user.dicMainLineLevelRewarded.ContainsKey(mainLineRewardLevel)) {
                    var mainLineRewardConfig = mainLineRewardConfigList.GetConfigByLevel(mainLineRewardLevel);
                    if(mainLineRewardConfig != null) {
                        data.Add(mainLineRewardLevel, mainLineRewardConfig.icon);
                    }
                    
                }
            }

            view.UpdateLevelPicBubble(data);
        }
		
		/// <summary>
		/// Joins the ids of friends playing the game with commas: users a, b, c give "a,b,c". With
		/// none, an empty string is still sent.
		/// </summary>
		void SyncFacebookFriendIds() {
			if( facebookService.state == FacebookState.NotLoggedIn ) {
				return;
			}
			
			string facebookIds = string.Empty;
			List< FacebookUser > facebookBasicData = facebookService.usersPlayingGame;
			if( facebookBasicData != null && facebookBasicData.Count > 0 ) {
				List< FacebookUserViewData > data = new List< FacebookUserViewData >();
				for( int i = 0; i < facebookBasicData.Count; ++i ) {
					FacebookUser facebookUser = facebookBasicData[ i ];
					if( i > 0 ) {
						facebookIds += ",";
					}
					facebookIds += facebookUser.facebookId;
				}
			}
			
			pitaya.syncFBFriendIds( facebookIds );
		}
		
		/// <summary>
		/// totalStar sums main and event stars: main [3,2] and event [1] give 6. An empty user name
		/// is replaced with the localized default, which stays on the user.
		/// </summary>
		void syncUserStars(int current_level,int level_stars,int level_score){
			List<int > lvStarCount = user.levelStars;
			int totalStar = 0;
			int totalTime =0;
			foreach(int star in lvStarCount){
				totalStar += star;
			}
			lvStarCount = user.eventLevelStars;
			foreach(int star in lvStarCount){
				totalStar += star;
			}
			if(string.IsNullOrEmpty(user.userName)){
				user.userName = localizationService.GetText("common_new_defaultname");
			}
			pitaya.syncPlayerData(user.userName,user.avatar,totalStar,user.levelStars.Count,current_level,level_stars,level_score,user.recieve_heart,user.eventLevelScores.Count,user.currentBanner,null,false);
		}

		void syncCheckInData(){
			// With daily login off, no request is made and the popup chain starts after 0.5s.
			if(!activityConfig.dailyLogin){
				Loom.QueueOnMainThread(ShowPopupNotice,0.5f);
				return;
			}
			IActivity item = activityConfig.GetActivity(9);
			
			var checkInTime = new List<string>();
			// The date range is sent only when the activity lookup finds an entry. Otherwise the
			// list is empty.
			if(item != null){
				checkInTime.Add(item.start_time.ToString("yyyyMMdd"));
				checkInTime.Add(item.over_time.ToString("yyyyMMdd"));
			}
			
			pitaya.getCheckIn(CheckInDataParse, false,checkInTime);
		}

		void syncCheckAllData(){
			pitaya.checkAll(CheckAllCallBack, false);
		}

		/// <summary>
		/// Status 200 means the first continuous login today and 201 means a repeat. Both store the
		/// day count from "content". Other statuses leave the user unchanged.
		/// </summary>
		void CheckAllCallBack(string json){
			try {
				var item = JSON.Deserialize(json);
				
				int status = item.GetInt("status", 0);
				if (status == 200) {
					user.curContinousLoginDay = item.GetInt("content", 0);
					user.isFirstContinousLogin = true;
				} else if (status == 201) {
					user.curContinousLoginDay = item.GetInt("content", 0);
					user.isFirstContinousLogin = false;
				}
				
			} catch (Exception e) {
				Log.Warning ("Failed to get CheckInData: " + json, e.Message);
			}
		}

		void syncEventCheckinData(){
			if(!activityConfig.eventLogin){
				return;
			}

			IActivity item = activityConfig.GetActivity(9);
			
			var checkInTime = new List<string>();
			if(item != null){
				checkInTime.Add(item.start_time.ToString("yyyyMMdd"));
				checkInTime.Add(item.over_time.ToString("yyyyMMdd"));
			}
			
			pitaya.eventCheckIn(EventCheckInDataParse, false,checkInTime);
		}

		void EventCheckInDataParse(string json){
			try {
				var item = JSON.Deserialize(json);
				
				int status = item.GetInt("status", 0);
				// On success the event mail is added, saved and announced 1s later.
				if (status == 200) {
					Loom.QueueOnMainThread(()=>{
						user.AddLocalMail(activityConfig.eventLoginMailID);
						saveUserdata.Dispatch(true);
						updateMail.Dispatch();
					},1.0f);
					
				}
				
			} catch (Exception e) {
				Log.Warning ("Failed to get EventCheckInData: " + json, e.Message);
			}
		}

		/// <summary>
		/// Every path, including parse failures and non-200 status, queues ShowPopupNotice once.
		/// hasCheckInDay ends up true only when today is not yet in the list and not all configured
		/// rewards are used.
		/// </summary>
		void CheckInDataParse(string json){
			try {
				var item = JSON.Deserialize(json);

				int status = item.GetInt("status", 0);
				if (status == 200) {
					var content = item.GetCollection("content",null);
					
					// Shifting back 3 hours moves the day boundary to 03:00 local time.
					DateTime dt = System.DateTime.Now.AddHours(-3);
					string time = dt.ToString("yyyyMMdd");
					bool isHaveCheckInDay = true;
					int count = 0;
					foreach(var c in content){
						string ts = c.AsString();
						// Entries containing this substring are skipped and not counted.
						if(ts.IndexOf("201607") != -1){
							continue;
						}
						
						if(ts == time){
							isHaveCheckInDay = false;
						}
						count += 1;
					}
					
					// Once the count reaches the number of configured login rewards, check-in is
					// marked done: 7 configs and 7 entries show no check-in popup.
					if(count >= loginActivityConfigList.LoginActivityConfigs.Count){
						user.hasCheckInDay = false;
						user.checkInCount = count;
						Loom.QueueOnMainThread(ShowPopupNotice, 0.5f);
						return;
					}else{
						user.hasCheckInDay = isHaveCheckInDay;
						user.checkInCount = count;
					}
				}
				
				Loom.QueueOnMainThread(ShowPopupNotice, 0.5f);
				
			} catch (Exception e) {
				Log.Warning ("Failed to get CheckInData: " + json, e.Message);
				Loom.QueueOnMainThread(ShowPopupNotice, 0.5f);
			}
		}

		/// <summary>
		/// Dragging is on only when the stack is exactly the bare world map with both HUDs and no
		/// UI has blocked it. The view null checks allow calls before a view exists.
		/// </summary>
		public void SetWorldMapDrag() {
			if ( uiFlow.screenStack.Equals( "WorldMap|BottomAppHUD|AppHUD" ) && selfManagedUI.Count == 0 ) {
				if(view != null){
                    view.SetFingerGesture(true);
				}
			} else {
				if(view != null)
				view.SetFingerGesture(false);
			}
		}

		public void OnCornerAnimationStop(bool isSkip){
			// Funnel ids are maxLevelIndex*100 plus 51 for a skip or 52 for the end. Skipping at
			// level 3 sends 351, and the movie ending at level 20 sends 2052.
			if(user.maxLevelIndex <= 36){
				if(user.maxLevelIndex == 3 || user.maxLevelIndex == 20){
					int question = 0;
					if(isSkip){
						question = user.maxLevelIndex*100 + 51;
						trackFunnel.Dispatch(question,"pushed movie skip button of level " + user.maxLevelIndex);
					}else{
						question = user.maxLevelIndex*100 + 52;
						trackFunnel.Dispatch(question,"movie end of level " + user.maxLevelIndex);
					}
				}
			}
		}
		
		/// <summary>
		/// false adds the UI name once and true removes it. Dragging returns only after every
		/// blocker has released it.
		/// </summary>
		public void ForceSetWorldMapDrag( bool value,string ui ) {
			if(value){
				if(selfManagedUI.Contains(ui)){
					selfManagedUI.Remove(ui);
				}
	            SetWorldMapDrag();
            }else{
            	if(!selfManagedUI.Contains(ui)){
					selfManagedUI.Add(ui);
				}
            	SetWorldMapDrag();
            }
		}
		
		public void OnRefreshMiniLeve(WorldMapMiniLevelView miniLevel){
			RefreshMiniLevel(miniLevel);
		}
		
		public void OnRefreshCorner(WorldMapCorner corner){
			
			int maxLevel = user.maxLevelIndex;
			
			// maxLevel is captured at refresh time, and the treasure shows only if unlockCornerDic
			// has that exact key. The corner mail is added and saved as soon as the corner fires,
			// before the animation ends.
			corner.SetState(maxLevel,delegate(int index) {
				view.ShowCornerAnim (index, delegate () {
					NGUIMask.CurrentInstance.LockUI(0.8f);
					
					var unlockConfigs = unlockConfigList.unlockCornerDic;
					foreach(var item in unlockConfigs)
					{
						if(item.Key == maxLevel)
						{
							managedViewEvent.Dispatch("!ShowCornerTreasure");
							break;
						}
					}
				});
				
				user.AddLocalMail("corner_" + index);
				saveUserdata.Dispatch(true);
				updateMail.Dispatch();
			});
		}
		
		/// <summary>
		/// Sums stars over [start, end), clipped to recorded levels. With stars [3,3,2,1], start 1
		/// and end 3 give 5. A start at or past the count gives 0, and int.MaxValue as the end runs
		/// to the last level.
		/// </summary>
		private int GetStarsOfLevelRange(int start, int end) {
			List< int > levelStars = user.levelStars;
			
			if( start >= levelStars.Count ) {
				return 0;
			}
			
			int stars = 0;
			
			for( int i = start; (i < levelStars.Count) && (i < end); i++ ) {
				stars += levelStars[ i ];
			}
			
			return stars;
		}
		
		private void RefreshMiniLevel(WorldMapMiniLevelView miniLevelView){
			int startLevelIndex = miniLevelView.worldMapStartLevel;
			int miniID = miniLevelView.miniID;
			
			// get total star of the theme
			int totalThemeStar = 0;
			IThemeLevel theme = themeList.getThemeByLevel(startLevelIndex);
			// IndexOf + 1 is the next theme's position. When it reaches the list size the theme is
			// the last one and its range runs to the end.
			int themeIndex = themeList.themeLevels.IndexOf(theme) + 1;
			
			if(themeIndex >= themeList.themeLevels.Count){
				totalThemeStar = GetStarsOfLevelRange(theme.start_level, int.MaxValue);
			}else{
				IThemeLevel nextTheme = themeList.themeLevels[themeIndex];
				totalThemeStar = GetStarsOfLevelRange(theme.start_level, nextTheme.start_level);
			}
			
			// get config data
			IMiniChar miniChar = miniCharDic.getMiniCharByID(miniID);
			
			int unlockState = 0; // 0: locked, 1: unlocked
			int receivedStarNum = 0;
			string noticeText = string.Empty;
			
			int currentLevel = (user.levelStars == null)? 0 : user.levelStars.Count;
			
			bool isTempMapMiniUnlock = user.miniLevelData.IsMapMiniUnlock(miniID);
			
			// && binds tighter than ||. A mini is unlocked when the player unlocked it on the map,
			// or when both the star and level thresholds are met.
			if(isTempMapMiniUnlock || totalThemeStar >= miniChar.unlock_stars && currentLevel >= miniChar.unlock_level){
				unlockState = 1;
				var miniCharScores = user.miniLevelData.GetLevelScoresByID(miniChar.id);
				receivedStarNum = miniCharScores.Count;
				noticeText = localizationService.GetText("mini_board_complete_text");
			}
			else{
				unlockState = 0;
				var remain_star = miniChar.unlock_stars;
				remain_star = remain_star>=0?remain_star:0;
				noticeText = localizationService.GetText("mini_board_remain_text", remain_star.ToString());
			}
			
			bool isMapMiniGot = user.miniLevelData.isMapMiniGot(miniID);
			// receivedStarNum counts stored scores. The first time it reaches 3, state 1 is shown,
			// the mini is recorded as got and saved. Later refreshes show state 2, and anything
			// else shows -1.
			if(receivedStarNum == 3 && !isMapMiniGot){
				miniLevelView.SetMiniState(1);
				user.miniLevelData.AddMapGotMiniID(miniID);
				user.miniLevelData.currentMiniID = miniID;
				saveUserdata.Dispatch(true);
			}else if(receivedStarNum == 3){
				miniLevelView.SetMiniState(2);
			}else{
				miniLevelView.SetMiniState(-1);
			}
			
			miniLevelView.SetStars(receivedStarNum);
			miniLevelView.SetTxt(noticeText);
			
			// for the payment module info:
			miniLevelView.requireStarNum = miniChar.unlock_stars;
			miniLevelView.currentStarNum = totalThemeStar;
			miniLevelView.currentLevel = currentLevel;
			miniLevelView.unlockLevel = miniChar.unlock_level;
			
			// Progress is capped at 1: 30 of 40 stars gives 0.75. The pay price is the star
			// shortfall times starPrice, cut to int: (40-30)*1.5 gives 15.
			float progress = (float)totalThemeStar / (float)miniChar.unlock_stars;
			progress = Mathf.Min(1, progress);
			string noticeTextProgress = localizationService.GetText("worldmap_tip_total_star", new string[]{miniChar.unlock_stars.ToString()});
			string progressText = totalThemeStar.ToString();
			
			miniLevelView.payUnlock = OnPayUnlock;
			miniLevelView.SetStarProgress(progressText, noticeTextProgress, progress, (int)((miniChar.unlock_stars - totalThemeStar) * settings.starPrice));

			miniLevelView.SetMiniLockState(isTempMapMiniUnlock);
		} 

		//for payment for getting the mini 
		void OnPayUnlock(int price, int miniID, Action doneAction){
			Debug.LogWarning("OnPayUnlock = "+ price);
			if(user.currency >= price) {
				
				pitaya.syncEcnomicLaw(user.HandleCurrency(-price), "UnlockMini:"+miniID);
				
				if(doneAction != null) {
					doneAction();
				}
				
			}  
		}
		
		/// <summary>
		/// Stores the page start and mini id before dispatching, so the mini level screen can read
		/// them.
		/// </summary>
		public void OnMiniLevelClick(WorldMapMiniLevelView miniLevel){
			audioService.Play( AudioId.NeutralButtonReal );
			
			user.currentMapStartLevel = miniLevel.worldMapStartLevel;
			user.miniLevelData.currentMiniID = miniLevel.miniID;
			managedViewEvent.Dispatch(_screenId + "!ShowMiniLevel");
		}
		
		public void OnShowMiniLevel(WorldMapMiniLevelView miniLevel){
			OnMiniLevelClick(miniLevel);
		}
		
		public void OnMiniLockClick(int miniID){
			audioService.Play( AudioId.MiniStageUnclock );
			user.miniLevelData.AddMapUnlockMiniID(miniID);
			saveUserdata.Dispatch(true);
		}
		
		public void OnGotMini(int miniID){
			audioService.Play( AudioId.NeutralButtonReal );
			managedViewEvent.Dispatch(_screenId + "!ShowMiniResult");
		}

		void OnDelayAction(){
			if(user.newLevelStars > 0){
				user.newLevelStars = 0;
			}
		}

		/// <summary>
		/// Clears the markers and resets the fetched flag, forcing a new server request.
		/// </summary>
		void RefreshFriendsOnMap(){
			view.ClearMapFriends();
			isFriendDataUpdated = false;
			ShowFriendsOnMap();
		}

		/// <summary>
		/// Set before the request so repeated calls do not refetch. Later calls reuse
		/// user.allFriends. A non-200 reply resets it so the next call retries.
		/// </summary>
		bool isFriendDataUpdated = false;
		void ShowFriendsOnMap(){
			view.imageCache = imageCachingService;
			if(!isFriendDataUpdated){
				isFriendDataUpdated = true;
				pitaya.getFriendList(FriendType.AllFriend, LoadAllDataCallBack);
			} else {
				if(user.allFriends == null || user.allFriends.Count == 0){
					return;
				}
				view.ShowFriendOnMap(user.allFriends);
			}
		}
		
		/// <summary>
		/// On status 200 the friend list is replaced. Entries without a uid are skipped, the level
		/// is the server value plus one, and fb_id falls back to uid. The markers are drawn from
		/// user.allFriends even after a failure, using the previous list.
		/// </summary>
		public void LoadAllDataCallBack(string json){
			try{
				var item = JSON.Deserialize(json);
				
				int status = item.GetInt("status", 0);
				if (status == 200){
					
					var content = item.GetCollection("content",null);
					
					FriendData friendData = null;
					
					user.allFriends.Clear();
					foreach(var f in content){
						string friendUID = f.GetString("uid",null);
						if(string.IsNullOrEmpty(friendUID)){
							continue;
						}
						friendData = new FriendData();
						
						friendData.fb_id = f.GetString("fb_id",null);
						friendData.uid = friendUID;
						friendData.level = f.GetInt("level",0) + 1;
						friendData.avatar = f.GetInt("avatar",0);
						
						if( string.IsNullOrEmpty(friendData.fb_id) ) {
							friendData.fb_id = friendData.uid;
						}
						
						user.allFriends.Add(friendData);
						
					}
				} else {
					isFriendDataUpdated = false;
				}
				
			} catch (Exception e) {
				Log.Warning ("Failed to load friend data: " + json, e.Message);
			}
			
			if(user.allFriends == null || user.allFriends.Count == 0){
				return;
			}
			view.ShowFriendOnMap(user.allFriends);
		}

		void StartApp(){
			updateGachaData.Dispatch();
		}

		void ShowPopupNotice(){
			// Priority: a pending notice once its unlock level is reached, then the check-in
			// popup, then the continuous-login bonus, then the callback popup. The check-in and
			// bonus popups need at least one cleared level.
			if(noticeList.pop_up && noticeList.unlock_level <= user.maxLevelIndex){
				noticeList.CheckByLevel(user.maxLevelIndex);
				noticeList.pop_up = false;
				noticeList.showNotice = null;
				managedViewEvent.Dispatch("!ShowPopupNotice");
			} else {
				if(0 < user.maxLevelIndex && user.hasCheckInDay)
					managedViewEvent.Dispatch("!ShowPopupCheckIn");
				else if(0 < user.maxLevelIndex && user.isFirstContinousLogin) {
					managedViewEvent.Dispatch("!ShowContinousLoginBonus");
				} else {
					if(user.shouldShowCallBack){
						managedViewEvent.Dispatch("!ShowPopupCallBackOldPlayer");
					}
				}
			}
		}
		bool _hasCheckedCallBackOldPlayer = false;
		
		void CheckCallBackOldPlayer(){
			if(activityConfig.isCallBackOldPlayer && user.nextEnergyAtUnchange != 0){
				// Estimates current server time as the last synced server time plus the real
				// seconds elapsed since that sync, shifted back 9 hours, then converts it to epoch
				// seconds.
				DateTime serverDate = pitaya.serverDate.AddSeconds(UnityEngine.Time.realtimeSinceStartup - pitaya.gameTimeOfLastSynServer);
				serverDate = serverDate.AddHours(-9);
				int time = Alsanor.ThreadSafe.Time.EpochTime(serverDate);
				int timeDistance = time - user.nextEnergyAtUnchange;
				int rewardedTimeDistance = time - user.callBackLastRewardedTime;
				// The callback is flagged only when the level requirement is met and both the time
				// since nextEnergyAtUnchange and the time since the last callback reward exceed
				// offTime.
				if(user.maxLevelIndex >= callBackActivityConfig.unLockLevel && timeDistance > callBackActivityConfig.offTime && rewardedTimeDistance > callBackActivityConfig.offTime){
					user.shouldShowCallBack = true;
				}
			}
		}

		bool isSyncCheckIn = false;
		bool syncUserData = false;
		/// <summary>
		/// Armed by OnCheckLevelUnlock and consumed by ShowRateUs or ShowEntryUnlock, so at most
		/// one of these popups shows per refresh.
		/// </summary>
		bool _checkUnlock = false;

        /// <summary>
        /// Lock level reached on the map, set by View_onReachLockLevel. Cleared by
        /// DoHandleStartLevel or by a lock-level click.
        /// </summary>
        int map_unlock_level = 0;
	}
}
