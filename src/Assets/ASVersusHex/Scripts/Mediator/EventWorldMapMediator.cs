/*
 * Mediates the event world map screen, turning view callbacks and injected signals into UI events
 * dispatched by name through managedViewEvent. WireUp subscribes every handler and TearDown
 * unsubscribes them. Clicks on ordinary, special and serial levels each go through a ClickHandle
 * method. Those methods check stars, previous levels and avatar rules, then either set
 * levelList.currentLevelIndex and open the level or fill commonConfirmContext and show a message.
 * RefreshView starts the event music, installs the WorldMapActivity instance that
 * ClickHandleStartLevel relies on, and may schedule the official-rank popup. The selfManagedUI
 * list and the screen stack decide whether map dragging is enabled.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Pitaya.Services;
using strange.extensions.signal.impl;
using strange.extensions.command.impl;
using Alsanor.Foundation.Json;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System;
using Object = UnityEngine.Object;
using shaco;
using shaco.Base;

namespace Alsanor.Hex4
{
    public class EventWorldMapMediator : ManagedMediator<IEventWorldMapView>
    {
        /// <summary>
        /// Static, so it outlives this mediator; RefreshView sets it when it schedules the
        /// official-rank popup, and while it stays true that popup is not scheduled again.
        /// </summary>
        public static bool haveEnteredEvent;
        public static bool havePopup;
        /// <summary>
        /// Names of UI parts that have asked, through ForceWorldMapDragSignal, to lock map
        /// dragging; ForceSetWorldMapDrag keeps each name at most once, and any entry keeps finger
        /// gestures off.
        /// </summary>
        private List<string> selfManagedUI = new List<string>();

        [Inject]
        public ICustomLevelDic customLevelDic { get; set; }

        [Inject]
        public ICharacterInfoList characterList { get; set; }

        [Inject]
        public IPitayaService pitayaService { get; set; }

        [Inject]
        public IUser user { get; set; }

        [Inject]
        public ILocalizationService localizationService { get; set; }

        [Inject]
        public ISettings settings { get; set; }

        [Inject]
        public ILevelList levelList { get; set; }

        [Inject]
        public CurrentLevelIndexChangedSignal currentLevelIndexChanged { get; set; }

        [Inject]
        public ICommonConfirm commonConfirmContext { get; set; }

        [Inject]
        public ForceWorldMapDragSignal forceWorldMapDragSignal { get; set; }

        [Inject]
        public UpdateWorldMapStartLevel updateWorldMapStartLevel { get; set; }

        [Inject]
        public IActivityConfig activityConfig { get; set; }

        [Inject]
        public IUIState uiState { get; set; }

        [Inject]
        public QuitGameSignal quitGameSignal { get; set; }

        [Inject]
        public RemoveGameSignal removeGame { get; set; }

        [Inject]
        public SaveUserSignal saveUser { get; set; }

        [Inject]
        public UnlockEntrySignal unlockEntrySignal { get; set; }

        /// <summary>
        /// Every subscription made here has a matching removal in TearDown, so handlers do not stay
        /// attached after the mediator is torn down.
        /// </summary>
        protected override void WireUp()
        {
            view.onRefreshSerialLevel += OnRefreshSerialLevel;
            view.onSerialLevelClicked += SerialLevelClicked;
            view.onRefreshEventSpecialLevel += OnRefreshEventSpecialLevel;
            view.onSpecialLevelClicked += SpecialLevelClicked;
            view.onUnlockAnimationFinished += AvatarReachedTarget;
            view.onLevelClicked += LevelClicked;
            view.onApplicationQuit += OnApplicationQuit;
            view.audioService = audioService;
            worldMapDragSignal.AddListener (SetWorldMapDrag);
            forceWorldMapDragSignal.AddListener (ForceSetWorldMapDrag);
            // Unlike the view delegates, this listener is registered through
            // EventManagerExtensionsClass, and TearDown drops it with RemoveAllEvent(view) rather
            // than a single removal.
            EventManagerExtensionsClass.AddEvent<EventWorldMapOutOfMapIndexArg>(view, OnDragOutOfMapIndex, false );
            quitGameSignal.AddListener (QuitGameFromSignal);
        unlockEntrySignal.AddListener (OnEntryUnlock);
            base.WireUp();
        }

        protected override void TearDown()
        {
            view.onRefreshSerialLevel -= OnRefreshSerialLevel;
            view.onSerialLevelClicked -= SerialLevelClicked;
            view.onRefreshEventSpecialLevel -= OnRefreshEventSpecialLevel;
            view.onSpecialLevelClicked -= SpecialLevelClicked;
            view.onUnlockAnimationFinished -= AvatarReachedTarget;
            view.onLevelClicked -= LevelClicked;
            view.onApplicationQuit -= OnApplicationQuit;
            view.audioService = null;
            worldMapDragSignal.RemoveListener (SetWorldMapDrag);
            forceWorldMapDragSignal.RemoveListener (ForceSetWorldMapDrag);
            quitGameSignal.RemoveListener (QuitGameFromSignal);
        unlockEntrySignal.RemoveListener (OnEntryUnlock);
            EventManagerExtensionsClass.RemoveAllEvent(view);
            base.TearDown();
        }

        /// <summary>
        /// Runs on UnlockEntrySignal and does nothing unless an automatic start was queued.
        /// autoNextLevel holds an absolute level id, so the event-area start constant is subtracted
        /// to get the map index, for example start constant plus 3 becomes index 3. All three
        /// auto-start fields are then cleared, and autoNextLevel is zeroed whether or not the level
        /// actually started.
        /// </summary>
        private void OnEntryUnlock() {
            if (uiState.worldMap.autoStartNextLevel) {
                ClickHandleStartLevel (uiState.worldMap.autoNextLevel - LevelType.EVENT_AREAR_START_LEVEL);
            uiState.worldMap.unlockNewLevel = false;
            uiState.worldMap.autoNextLevel = 0;
            uiState.worldMap.autoStartNextLevel = false;
            }
        }

        /// <summary>
        /// True only when a corner animation is registered for this level index and its pinMap flag
        /// is set; a missing animation yields false.
        /// </summary>
        bool IsPinMapAfterCornerAnim(int index)
        {
            ICornerAnim cornerAnim = ModelInstance.Instance.cornerAnimationList.GetCornerAnimByLevel(index);
            if (cornerAnim != null && cornerAnim.pinMap)
            {
                return true;
            }
            return false;
        }

        public override void OnRemove()
        {
            // Drops every drag lock so locks held by UI parts do not carry over to a later
            // instance.
            selfManagedUI.Clear ();
            base.OnRemove();
        }


        public override void RefreshView()
        {
            // Deferred 0.6 s on the main thread. The target track is Dynamic_Two when
            // eventReplaceMusic is set, otherwise Game. The source is the first of Game,
            // Chrismas_Game or WorldMap that is playing, and Game is assumed when none is.
            Loom.QueueOnMainThread(() => {
                var musicId = activityConfig.eventReplaceMusic ? MusicStreamId.Dynamic_Two : MusicStreamId.Game;
                if (audioService.IsPlay(MusicStreamId.Game)) {
                    audioService.Crossfade(MusicStreamId.Game, musicId, false);
                } else if(audioService.IsPlay(MusicStreamId.Chrismas_Game)) {
                    audioService.Crossfade(MusicStreamId.Chrismas_Game, musicId, false);
                } else if(audioService.IsPlay(MusicStreamId.WorldMap)) {
                    audioService.Crossfade(MusicStreamId.WorldMap, musicId, false);
                } else {
                    audioService.Crossfade(MusicStreamId.Game, musicId, false);
                }
            }, 0.6f);
            base.RefreshView();
            // Only on an event map: the view gets the config, and WorldMapActivityLevel is
            // installed as the WorldMapActivity instance that ClickHandleStartLevel queries for
            // level ids.
            if (activityConfig.eventMap)
            {
				ActivityType mapType = (ActivityType)activityConfig.eventMapId;
                view.setCurrentEventWorldMap(activityConfig);
                WorldMapActivity.setInstance(WorldMapActivityLevel.getInstance());
                if (WorldMapActivityLevel.getInstance() != null)
                {
                    // Pending level rewards are checked before the activity state is refreshed.
                    WorldMapActivityLevel.getInstance().CheckClearEventLevelReward(this.managedViewEvent, user, pitayaService, uiState);
                    WorldMapActivity.getInstance().refreshActivity(pitayaService, activityConfig, user, view);

                }
            }

            // GetCanRefresh is evaluated before the entered/open/popup checks, so the user's day
            // record can advance and be saved even when the popup is not shown.
            bool canRefresh =GetCanRefresh();
            if (!haveEnteredEvent && activityConfig.openOfficialRank && !havePopup) {
                if (canRefresh) {
                    haveEnteredEvent = true;
                    syncShowOfficialRank();
                }       
            }
        }

        /// <summary>
        /// Delayed 1.4 s, later than the 0.6 s music crossfade queued in RefreshView.
        /// </summary>
        void syncShowOfficialRank()
        {
            Loom.QueueOnMainThread (()=> {
                ShowOfficialRank ();
            }, 1.4f);
        }

        void ShowOfficialRank ()
        {
            managedViewEvent.Dispatch("!ShowOfficialRank");
        }

        /// <summary>
        /// Computes a day number since the start of activity 400 and returns true at most once per
        /// day number: the new value is stored in officialRankDayrecord and saved. The raw day
        /// count is truncated. One more day is added when the current hour is 12 or later but
        /// before the activity's start hour. Example with a 20:00 start: 42 hours later at 14:00
        /// gives 1.75 days, truncated to 1, plus 1, so day 2. At 21:00 the next day it gives 1.04
        /// days, so day 1 with no extra.
        /// </summary>
        bool GetCanRefresh ()
        {
            bool canRefresh = false;
            var now = ModelInstance.Instance.pitayaService.nowDate;
            TimeSpan dayComparePart1 = now.Subtract( activityConfig.GetActivity (400).start_time);
            int day = (int)dayComparePart1.TotalDays;
            int z = 0;
            if (now.Hour >= 12) {
                if (now.Hour < activityConfig.GetActivity (400).start_time.Hour) {
                    z = 1;
                }
            }
            day +=  z;
            if (day > user.officialRankDayrecord) {
                canRefresh = true;
                user.officialRankDayrecord = day;
                saveUser.Dispatch (false);
            }
            return canRefresh;
        }

        /// <summary>
        /// The quit confirmation is offered only on the bare event map stack and only while finger
        /// gestures are enabled, so no drag lock may be held. Confirming calls Application.Quit.
        /// </summary>
        protected override void OnEsc()
        {
            if (uiFlow.screenStack.Equals ("EventWorldMap|BottomAppHUD|AppHUD") && view.GetFingerGesture ()) {
                commonConfirmContext.btnLabel = localizationService.GetText ("code_yes");
                commonConfirmContext.cancleBtnLabel = localizationService.GetText ("code_no");
                commonConfirmContext.descLabel = localizationService.GetText ("quit_game_confirm");
                commonConfirmContext.titleLabel = string.Empty;
                commonConfirmContext.callback = () => {
                    Application.Quit ();
                };
                commonConfirmContext.state = 0;
                managedViewEvent.Dispatch("!ShowCommonView");
            }
        }

        /// <summary>
        /// Quit requests are routed through escSignal rather than quitting directly, and are
        /// ignored while NGUITools.IsLoading is set. StartMediator clears that flag 8 s after its
        /// fade-out.
        /// </summary>
        private void OnApplicationQuit() {
            if (!NGUITools.IsLoading) {
                escSignal.Dispatch ();
            }
        }

        /// <summary>
        /// true releases this UI's lock and false takes it. Because names are never duplicated, a
        /// single release frees the lock, and the drag state is recomputed either way.
        /// </summary>
        public void ForceSetWorldMapDrag(bool value, string ui)
        {
            if (value) {
                if (selfManagedUI.Contains (ui)) {
                    selfManagedUI.Remove (ui);
                }
                SetWorldMapDrag ();
            } else {
                if (!selfManagedUI.Contains (ui)) {
                    selfManagedUI.Add (ui);
                }
                SetWorldMapDrag ();
            }
        }

        public void SetWorldMapDrag()
        {
            // Dragging is on only when the stack string matches exactly and no lock is held; any
            // extra screen on the stack turns it off.
            if (uiFlow.screenStack.Equals ("EventWorldMap|BottomAppHUD|AppHUD") && selfManagedUI.Count == 0) {
                if (view != null) {
                    view.SetFingerGesture (true);
                }
            } else {
                if (view != null) {
                    view.SetFingerGesture (false);
                }
            }
        }

        private void LevelClicked (int index)
        {
            audioService.Play(AudioId.NeutralButton, true);
            ClickHandleStartLevel (index);
        }

        private void SpecialLevelClicked (int levelId, int preLevelId)
        {
            audioService.Play (AudioId.NeutralButton, true);
            ClickHandleSpecialLevel (levelId, preLevelId);
        }

        private void SerialLevelClicked (List<int> levels, int preLevelId)
        {
            audioService.Play (AudioId.NeutralButton, true);
            ClickHandleSeriallLevel (levels, preLevelId);
        }

        /// <summary>
        /// Returns whether the level was opened. newLevelIndex and the auto-start flags are reset
        /// before anything else. The level id comes from the installed WorldMapActivity. Without
        /// one, an error is logged and the id falls back to the index plus the event-area start
        /// constant. Ids of 0 or below return false. If the level cannot be passed yet, nothing is
        /// shown and false is returned.
        /// </summary>
        bool ClickHandleStartLevel(int index)
        {
            user.newLevelIndex = 0;
            uiState.worldMap.autoStartNextLevel = false;
            uiState.worldMap.unlockNewLevel = false;
            int levelId = 0;
            bool canStartLevel = false;
            if (activityConfig.eventMap && WorldMapActivity.getInstance() != null)
            {
                levelId = WorldMapActivity.getInstance().getLevelIdByIndex(index, user);
            }
            else
            {
                Debug.LogError("get level id error: forget call setInstance !");
                levelId = index + LevelType.EVENT_AREAR_START_LEVEL;
            }

            if (levelId <= 0)
            {
                Log.Info("not valid level id");
                return canStartLevel;
            }

            // The first event level is always open. Any other level needs stars on the level just
            // before it, for example start+2 needs stars on start+1. A CI build or eventJumpLevel
            // skips the star check.
            var canPassCurrentLevel = (levelId == LevelType.EVENT_AREAR_START_LEVEL) || (user.GetStars(levelId - 1) > 0) || BuildEnvironmentService.type == BuildEnvironmentTypeId.CI || activityConfig.eventJumpLevel;

            if(canPassCurrentLevel)
            {
                // With level-to-avatar binding on, the level opens only if the current fight
                // avatar's type equals the bound avatar. Otherwise a message keyed by that avatar
                // is shown with state 8.
                if (activityConfig.levelBindToAvatar)
                {
                    var bindAvatar = activityConfig.GetAvatarByLevel(levelId);
                    var curAvatarType = user.avatarData.GetAvatarType(user.avatarData.currentFightAvatarID);
                    if (bindAvatar == curAvatarType)
                    {
                        // The index is set before the change signal so its listeners read the new
                        // level.
                        levelList.currentLevelIndex = levelId;
                        this.currentLevelIndexChanged.Dispatch();
                        managedViewEvent.Dispatch("!StartEventLevel");
                        canStartLevel = true;
                    }
                    else
                    {
                        commonConfirmContext.Reset();
                        commonConfirmContext.descLabel = localizationService.GetText("eventmap_no_avatar_"+bindAvatar);
                        commonConfirmContext.btnLabel = localizationService.GetText("code_ok");
                        commonConfirmContext.state = 8;
                        managedViewEvent.Dispatch("!ShowCommonView");
                    }
                }
                else
                {
                    levelList.currentLevelIndex = levelId;
                    this.currentLevelIndexChanged.Dispatch();
                    managedViewEvent.Dispatch("!StartEventLevel");
                    canStartLevel = true;
                }
            }
            user.newLevelIndex = 0;
            return canStartLevel;
        }

        /// <summary>
        /// Opens a special level. The previous level must have stars; if it has none, a message
        /// names it by its position, preLevelId - StartLevelID + 2 (StartLevelID + 3 shows as 5),
        /// and nothing opens. If there is no current activity map data, nothing is shown either.
        /// currentLevelIndex is assigned before the avatar check, so it changes even when the
        /// avatar check returns early.
        /// </summary>
        void ClickHandleSpecialLevel(int levelId, int preLevelId)
        {
            user.newLevelIndex = 0;
            uiState.worldMap.autoStartNextLevel = false;
            uiState.worldMap.unlockNewLevel = false;
            if (levelId <= 0)
            {
                Log.Info("not valid level id");
                return;
            }

            if (user.GetStars(preLevelId) == 0)
            {
                var activity =  activityConfig.GetCurrentActivityMapData();
                if (activity != null)
                {
                    commonConfirmContext.descLabel = string.Format (localizationService.GetText ("special_level_Challenge_key"),preLevelId - activity.StartLevelID + 2);
                    commonConfirmContext.btnLabel = localizationService.GetText ("code_ok");
                    commonConfirmContext.state = 8;
                    managedViewEvent.Dispatch ("!ShowCommonView");
                }

                return;
            }

            levelList.currentLevelIndex = levelId;
            ICustomLevel level = customLevelDic.GetItemByLevel(levelId);
            ICharacterInfo avatar = this.characterList.GetCharacterByID(level.best_char);
            // Fails when best_char is not owned. If best_char is not a multiple of
            // CHARACTER_NUM_LIMIT, it must be exactly the current fight avatar. If it is a
            // multiple, only the avatar types must match.
            if (!user.avatarData.IsGotWithAvatar(level.best_char)
                || (level.best_char % CharacterConstants.CHARACTER_NUM_LIMIT != 0
                    ? level.best_char != user.avatarData.currentFightAvatarID
                    : user.avatarData.GetAvatarType(level.best_char) != user.avatarData.GetAvatarType(user.avatarData.currentFightAvatarID)))
            {
                // A failed avatar check blocks only when GetMiniIDByAvatar returns 0; any other
                // value lets the level open.
                if (user.miniLevelData.GetMiniIDByAvatar(avatar) == 0)
                {
                    ICharacterInfo character = this.characterList.GetCharacterByID(level.best_char);
                    if (character != null)
                    {
                        commonConfirmContext.descLabel = string.Format(localizationService.GetText("special_Challenge _key"), localizationService.GetText(character.avatar_name));
                        commonConfirmContext.btnLabel = localizationService.GetText("code_ok");
                        commonConfirmContext.state = 8;
                        managedViewEvent.Dispatch("!ShowCommonView");
                    }
                    return;
                }
            }

            // isPassed is true when the level has no stars. Zero stars opens the special level,
            // while any stars shows the victory view instead.
            var isPassed = user.GetStars(levelId) == 0;
            if (!isPassed)
            {
                managedViewEvent.Dispatch("!ShowEventSpecialVictory");
                return;
            }
            else
            {
                this.currentLevelIndexChanged.Dispatch();
                managedViewEvent.Dispatch("!ShowSpecialLevel");
            }
        }

        /// <summary>
        /// Unlike the other click handlers, this one does not reset newLevelIndex or the auto-start
        /// flags. It only checks that the previous level has stars and then hands the whole list to
        /// levelList.
        /// </summary>
        void ClickHandleSeriallLevel(List<int> levels, int preLevelId)
        {
            if (preLevelId <= 0)
            {
                Log.Info("not valid level id");
                return;
            }

            if (user.GetStars(preLevelId) == 0)
            {
                var activity =  activityConfig.GetCurrentActivityMapData();
                if (activity != null)
                {
                    commonConfirmContext.descLabel = string.Format (localizationService.GetText ("special_level_Challenge_key"),preLevelId - activity.StartLevelID + 2);
                    commonConfirmContext.btnLabel = localizationService.GetText ("code_ok");
                    commonConfirmContext.state = 8;
                    managedViewEvent.Dispatch ("!ShowCommonView");
                }

                return;
            }

            levelList.serialLevelLevels = levels;
            managedViewEvent.Dispatch("!ShowSerialLevel");
        }

        void OnRefreshSerialLevel(WorldMapSerialLevelView serialLevelView)
        {
            // uiState picks the current level of the series. Its position in the list is passed
            // along with it, and IndexOf gives -1 if that level is not in the list.
            var levelId = uiState.serialLevel.GetSerialLevelState(serialLevelView.serialLevels);
            var state = serialLevelView.serialLevels.IndexOf(levelId);

            serialLevelView.SetState(levelId, state);
        }

        void OnRefreshEventSpecialLevel(WorldMapEventSpecialLevelView specialLevelView)
        {
            var score = user.GetScore(specialLevelView.levelId);
            // Any positive score marks the level Passed; a score of 0 or less marks it Current.
            specialLevelView.SetState ((EventSpecialLevelState)(score > 0 ? EventSpecialLevelState.Passed : EventSpecialLevelState.Current));
        }

        #region AvatarOps
        void AvatarReachedTarget()
        {

        }
        #endregion
            
        private void OnDragOutOfMapIndex(object sender, BaseEventArg arg)
        {
        	// Reset clears fields left by earlier messages before this one is filled with state
        	// 10.
        	commonConfirmContext.Reset();
        	commonConfirmContext.descLabel = localizationService.GetText("out_of_map");
        	commonConfirmContext.state = 10;
        	managedViewEvent.Dispatch("!ShowCommonView");
		}

		private void QuitGameFromSignal(string param)
		{
		    // The game is removed and the user saved before the UI event named by param is
		    // dispatched.
		    removeGame.Dispatch();
		    saveUser.Dispatch(false);
		    managedViewEvent.Dispatch(param);
		}
    }
}
