/*
 * Drives the level-clear results screen: once the view is shown, it works out the level's title,
 * stars, score, coin, energy, event-currency and treasure-box rewards, then records progress and
 * reports it through signals, missions and analytics. RefreshView is the entry point and runs the
 * reward steps (GetLevelAward, SetEventAward) before DoShow, which fills the screen and dispatches
 * the mission counts. The view's button events lead to StartNextLevel, Quit, Restart and
 * OnMiniQuit, and from there AdvanceToNextLevel chooses the next screen by dispatching named
 * events. State is shared through the injected user, levelList and uiState models; several flags
 * on them, such as user.isMaxLevelNew and uiState.victoryView.treasureBoxIDs, are read here and
 * then cleared, so the order of calls matters.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

namespace Alsanor.Hex4
{
    /// <summary>
    /// Mediator for the victory view; WireUp and TearDown attach and detach the view events and the
    /// quit signal.
    /// </summary>
    public class VictoryMediator : ManagedMediator<IVictoryView>
    {
        /// <summary>
        /// One sound per star, played in order. PlayStarAudio indexes this list, so only star
        /// numbers 0, 1 and 2 are valid.
        /// </summary>
        private IList<AudioId> _starSounds = new List<AudioId>()
		{ AudioId.VictoryStar1, AudioId.VictoryStar2, AudioId.VictoryStar3 };

        /// <summary>
        /// True until the PlayerPrefs flag for the current event map is set. RefreshView reads it
        /// and AdvanceToNextLevel uses it to decide whether to record the first full clear of the
        /// event area.
        /// </summary>
        private bool isFirstEventClear;

        /// <summary>
        /// The properties below are filled by injection before WireUp runs. levels and levelList
        /// are both ILevelList and are used side by side.
        /// </summary>
        [Inject]
        public ILevelList levels { get; set; }

        [Inject]
        public IUser user { get; set; }

        [Inject]
        public ILevelList levelList { get; set; }

        [Inject]
        public RestartLevelSignal restartLevel { get; set; }

        [Inject]
        public UpdateAppUISignal updateAppUI { get; set; }

        [Inject]
        public RemoveGameSignal removeGame { get; set;}

        [Inject]
        public TrackFunnelSignal trackFunnel { get; set; }

        [Inject]
        public CurrentLevelIndexChangedSignal currentLevelIndexChanged { get; set; }

        [Inject]
        public ISettings settings { get; set; }

        [Inject]
        public IFacebookService facebookService { get; set; }
        [Inject]
        public ShowMessageSignal showMessage { get; set; }

        [Inject]
        public Pitaya.Services.IPitayaService pitaya { get; set; }

        [Inject]
        public ICustomLevelDic customLevelDic { get; set; }

        [Inject]
        public IMiniCharDic miniCharDic { get; set; }

        [Inject]
        public MissionDoneSignal missionDone { get; set; }

        [Inject]
        public SaveUserSignal saveUser { get; set; }

        [Inject]
        public ScoreAndObjectivesUpdatedSignal scoreAndObjectivesUpdated { get; set; }

        [Inject]
        public ICharacterInfoList avatar_dic { get; set; }

        [Inject]
        public IScoreRankArgs scoreRankArgs { get; set; }

        [Inject]
        public IUIState uiState { get; set; }

        [Inject]
        public IScoreAndObjectivesUpdatedArgs scoreAndObjectivesArgs { get; set; }

        [Inject]
        public IUnlockConfigList unlockConfigList { get; set; }

        [Inject]
        public PuzzleMissionDoneSignal puzzleMissionDone { get; set; }

        [Inject]
        public QuitGameSignal quitGameSignal { get; set;}

        [Inject]
        public IActivityConfig activity { get; set; }

        [Inject]
        public ILevelUnlockList levelUnlockList { get; set;}
		[Inject]
		public IEventShopItemList eventShopItemList { get; set; }
		[Inject]
		public IMainLineRewardConfigList mainLineRewardConfigList { get; set;}

        public VictoryMediator()
        {
        }

        protected override void OnEsc()
        {
            // The base handler runs first, then the view gets the Esc press too.
            base.OnEsc();
            view.OnEsc();
        }

        protected override void WireUp()
        {
            // Each handler attached here is detached in TearDown; both lists must be kept in step,
            // or the view will keep calling a torn-down mediator.
            view.onNext += StartNextLevel;
            view.onRetry += Restart;
            view.onQuit += Quit;
            view.playVictorySound += PlayVictorySound;
            view.playStarAudio += PlayStarAudio;
            view.onMiniQuit += OnMiniQuit;

            // A quit request can also arrive as a signal from outside the view; QuitGameFromSignal
            // forwards its parameter as the view event.
            quitGameSignal.AddListener(QuitGameFromSignal);
        }

        protected override void TearDown()
        {
            view.onNext -= StartNextLevel;
            view.onRetry -= Restart;
            view.onQuit -= Quit;
            view.playVictorySound -= PlayVictorySound;
            view.playStarAudio -= PlayStarAudio;
            view.onMiniQuit -= OnMiniQuit;

            quitGameSignal.RemoveListener(QuitGameFromSignal);
        }
        /// <summary>
        /// Sets the shared score-rank arguments, then opens the rank screen on the main thread
        /// after 0.1 s. With 3 or more stars the rank display is held for 5 s; with fewer it shows
        /// at once.
        /// </summary>
        private void ShowScoreRank(int stars)
        {
            scoreRankArgs.showNPCScore = false;
            scoreRankArgs.delayShow = stars >= 3 ? 5f : 0f;
            scoreRankArgs.refreshSelf = true;
            Loom.QueueOnMainThread(() =>
                {
                    managedViewEvent.Dispatch("!ShowScoreRank");
                }, 0.1f);
        }

        /// <summary>
        /// Entry point each time the screen is shown. It computes the navigation flags for the
        /// view, tracks analytics, grants rewards, fills the screen and finally saves the user and
        /// refreshes the app UI.
        /// </summary>
        public override void RefreshView()
        {
            // While a loading screen exists the view is only hidden and nothing else runs: no
            // rewards, tracking or save happen on this call.
            if (LoadingHandler.CurrentInstance != null)
            {
                view.HideWhenLoading();
                return;
            }
            
            // The key is per event map; a stored 0 (or no value) means this map's event area has
            // not yet been marked as fully cleared.
            isFirstEventClear = PlayerPrefs.GetInt("FirstEventClear" + activity.eventMapId, 0) == 0;

            view.SetActivity(activity);
            bool isCanMoveNext = levelList.currentLevelIndex < LevelType.EVENT_AREAR_MAX_LEVEL;
            bool hasMax = false;
            // Event levels limit "next" by the number of map parts on show. A negative maxCount
            // means no limit below EVENT_AREAR_MAX_LEVEL; otherwise the last allowed index is
            // EVENT_AREAR_START_LEVEL + EVENT_LEVEL_COUNT * maxCount. For maxCount 0 that limit
            // equals the start index, so no next level is allowed.
            if (LevelType.IsEventLevel(levelList.currentLevelIndex))
            {
            	int maxCount = ModelInstance.Instance.acitivtyConfigService.GetMaxShowMapCount();
				int eventMaxLevel = maxCount < 0 ? LevelType.EVENT_AREAR_MAX_LEVEL : LevelType.EVENT_AREAR_START_LEVEL + LevelType.EVENT_LEVEL_COUNT * maxCount;
                isCanMoveNext = levelList.currentLevelIndex + 1 < eventMaxLevel;
                hasMax = activity.eventJumpLevel;	
            }
            else
            {
                // Main-line levels can move on only while the next index stays below
                // settings.maxLevel.
                isCanMoveNext = levelList.currentLevelIndex + 1 < settings.maxLevel;
            }
            bool isTreasureLevel = LevelType.IsTreasureLevel(levelList.currentLevelIndex);
            bool isEventSpecialLevel = LevelType.IsEventSpecialLevel(levelList.currentLevelIndex);
            bool isSerialLevel = LevelType.IsSerialLevel(levelList.currentLevelIndex);
            bool isLongChallengeLevel= LevelType.IsLongChallengeLevel(levelList.currentLevelIndex);
            // The conditional binds last, so this is true when the event area is being cleared for
            // the first time at its final level, or for treasure, event-special or serial levels;
            // in all other cases it takes the long-challenge flag.
            bool isFirstEventCompleted = (isFirstEventClear && (levelList.currentLevelIndex + 1 == LevelType.EVENT_AREAR_MAX_LEVEL)) || (isTreasureLevel || isEventSpecialLevel || isSerialLevel)? true:isLongChallengeLevel;

            // Treasure, event-special and serial levels, or a level with no valid next, always
            // block "next"; otherwise the activity's eventJumpLevel flag (set only for event
            // levels) decides.
            bool isNotCanMoveNext = !isCanMoveNext || isTreasureLevel 
					|| isEventSpecialLevel || isSerialLevel ? true : hasMax;
            view.SetLevelNum(levelList.currentLevelIndex,settings.forceToNextLevel,
                isNotCanMoveNext, isFirstEventCompleted);
            view.ShowAfterLoading();

            // Funnel keys are the 1-based level times 100 plus a step code: index 4 gives 549 for
            // the result screen, and StartNextLevel sends 550 for the same level.
            int trackKey = (levelList.currentLevelIndex + 1) * 100 + 49;
            trackFunnel.Dispatch(trackKey, "result screen of level " + (levelList.currentLevelIndex + 1));

            // Analytics errors are caught and logged so they cannot stop the rewards and save that
            // follow. Three checks use user.newLevelIndex while the last uses the current level
            // index.
            try {
				// AppsFlyer埋点測試 20200316
                if (user.newLevelIndex == 11) {
                    Dictionary<string, string> eventValues = new Dictionary<string, string>();
                    AppsFlyer.trackRichEvent("af_level_12_victory", eventValues);
                }
                if (user.newLevelIndex == 17) {
                    Dictionary<string, string> eventValues = new Dictionary<string, string>();
                    AppsFlyer.trackRichEvent("af_level_18_victory", eventValues);
                }
                if (user.newLevelIndex == 58) {
                    Dictionary<string, string> eventValues = new Dictionary<string, string>();
                    AppsFlyer.trackRichEvent("af_level_59_victory", eventValues);
                }

                if (levelList.currentLevelIndex == 1001) {
                    Dictionary<string, string> eventValues = new Dictionary<string, string>();
                    AppsFlyer.trackRichEvent("af_level_1002_victory", eventValues);
                }
                // AppsFlyer埋点測試 20200316
            } catch (Exception) {
                UnityEngine.Debug.LogError("AppsFlyer:trackRichEvent Error");
            }


            // Rewards are granted before DoShow fills the screen; DoShow and RefreshNextGoal still
            // read user.isMaxLevelNew, which stays set until OnHide or Restart clears it.
            GetLevelAward();
            SetEventAward();
            DoShow();
            SetAvatarName();

            // Tapjoy receives the 1-based level, and only while it is connected.
            if (TapjoyUnity.Tapjoy.IsConnected)
            {
                TapjoyUnity.Tapjoy.SetUserLevel(levelList.currentLevelIndex + 1);
            }

            if (LevelType.IsTreasureLevel(levelList.currentLevelIndex))//宝箱关卡通关
            {
                WorldMapRewardLevel.checkClearLevel();
            }

            // The user is saved with false here; GetLevelAward saves with true when it adds a
            // main-line reward mail.
            saveUser.Dispatch(false);
            updateAppUI.Dispatch();
        }

        /// <summary>
        /// Clears both score-up avatar names first, so names from an earlier event do not stay on
        /// screen, then looks up each configured one. The key is built from the id times 1000: an
        /// id of 3 reads "sumikko_name_3000".
        /// </summary>
        private void SetAvatarName()
        {
            view.themeScoreUpAvatar = System.String.Empty;
            view.toysScoreUpAvatar = System.String.Empty;

			if (activity.themeScoreUpAvatar > 0)
			{
				view.themeScoreUpAvatar = localizationService.GetText("sumikko_name_" + (activity.themeScoreUpAvatar * 1000).ToString());
			}
			if (activity.toysScoreUpAvatar > 0)
			{
				view.toysScoreUpAvatar = localizationService.GetText("sumikko_name_" + (activity.toysScoreUpAvatar * 1000).ToString());
			}
        }

        /// <summary>
        /// Clears the first-clear flag so the next results screen does not treat the same level as
        /// newly beaten, then removes the view before the base hide runs.
        /// </summary>
        protected override void OnHide()
        {
            user.isMaxLevelNew = false;
            view.Remove();
            base.OnHide();
        }

        /// <summary>
        /// Removes the game and saves before the view event is dispatched, so progress is stored
        /// before the screen changes.
        /// </summary>
        private void QuitGameFromSignal(string param)
        {
            removeGame.Dispatch();
            saveUser.Dispatch(false);
            managedViewEvent.Dispatch(param);
        }

        /// <summary>
        /// Fills the screen for the current level: title, avatar, stars, score, share button and
        /// goals. It also syncs stars to the server and reports mission progress. The branch order
        /// matters, because the event-level test comes before the treasure, special, serial and
        /// long-challenge tests.
        /// </summary>
        protected void DoShow()
        {
        	int chapter, totalChapters, levelNum;
            if (LevelType.IsEventLevel(levelList.currentLevelIndex))
            {
				
                if (activity.eventMapId == 23)//新年关卡
                {
                    view.titleText = localizationService.GetText("new_year_stage_title");
                }else if(activity.eventMapId == 81){//连续关卡
					// Offset of the level from the event area start. The shown number is that
					// offset modulo EVENT_LEVEL_COUNT plus 1, so it goes back to 1 at the start of
					// each block.
					totalChapters = levelList.currentLevelIndex - LevelType.EVENT_AREAR_START_LEVEL;
					view.titleText = localizationService.GetText("Serial_Level_title", (totalChapters % LevelType.EVENT_LEVEL_COUNT) + 1);
				}
                else
                {
                    // The first event-area level (index equal to EVENT_AREAR_START_LEVEL) is
                    // titled as stage 1.
                    view.titleText = localizationService.GetText("summer_event_stage_title",(levelList.currentLevelIndex + 1-LevelType.EVENT_AREAR_START_LEVEL));
                }
            }
            else if (LevelType.IsTreasureLevel(levelList.currentLevelIndex))
            {
                // Treasure stages are numbered from TREASURE_BASE_LEVEL, in the same way as event
                // stages.
                view.titleText = localizationService.GetText("bonus_stage_title",
                    levelList.currentLevelIndex + 1 - LevelType.TREASURE_BASE_LEVEL);
            }
            else if (LevelType.IsEventSpecialLevel(levelList.currentLevelIndex))
            {
                view.titleText = localizationService.GetText("special_level_title_key");
            }else if(LevelType.IsSerialLevel(levelList.currentLevelIndex)){
				// The chapter number is the level's position in serialLevelLevels plus 1.
				chapter = levelList.serialLevelLevels.IndexOf(levelList.currentLevelIndex) + 1;
				
				view.titleText = localizationService.GetText("Repeated_checkpoint_title",chapter);
				
				// Serial progress is written to the user model here, before RefreshView saves the
				// user.
				uiState.serialLevel.SaveToUser();
			}
            else if(LevelType.IsLongChallengeLevel(levelList.currentLevelIndex)){
            	int eventMapId = ModelInstance.Instance.acitivtyConfigService.eventMapId;
            	LongChallengeConfig.LongChallengeInfo info = ModelInstance.Instance.longChallengeConfig.GetChallengeInfo(eventMapId, levelList.currentChallengeID);
            	// The long-challenge number counts from the challenge's minLevelID plus 2, so the
            	// level at minLevelID is titled 2.
            	levelNum = levelList.currentLevelIndex - info.minLevelID + 2;
				view.titleText = localizationService.GetText("longchallenge_level_prestart_title",levelNum);
            }
            else
            {
                view.titleText = localizationService.GetText("ui_defeat_title",levelList.currentLevelIndex + 1);
            }

            RefreshSumikkoAnimation();

            string scoreText = localizationService.GetText("ui_score");
            string separator = localizationService.GetText("thousands_separator");
            // Stars and score come from the victory state gathered during play; for mini levels
            // they are replaced further down.
            int collectedStars = uiState.victoryView.totalStars;
            int collectedScore = uiState.victoryView.totalScore;
            bool isStarsNew = user.isStarsNew;
            view.SetStars(collectedStars, isStarsNew);
            view.SetScore(collectedScore, scoreText, separator, isStarsNew, collectedStars);
            view.SetHappinessScore(uiState.victoryView.happinessScore, separator);
            view.SetRefillBadge(ShouldShowRefillBadge());

            // Sharing is offered only for a three-star result.
            if (collectedStars < 3)
            {
                view.SetShareButton(false);
            }
            else
            {
                view.SetShareButton(true);
            }

            // Reports the 1-based level with this result, together with the stars summed over all
            // levels.
            syncUserStars(levelList.currentLevelIndex + 1, collectedStars, collectedScore);

            LevelType.TypeID levelType = LevelType.GetLevelType(levelList.currentLevelIndex);
            // Mini levels use their own screen id (used by OnMiniQuit as an event prefix) and show
            // the stars stored for this level and the latest of the recorded mini scores.
            if (levelType == LevelType.TypeID.Mini)
            {
                _screenId = "MiniVictory";
                int miniid = user.miniLevelData.currentMiniID;
                if (miniid > 0)
                {
                    collectedStars = user.miniLevelData.GetLevelStarByLevel(levelList.currentLevelIndex);

                    view.SetStars(collectedStars, isStarsNew);

                    List<int> levelScores = user.miniLevelData.GetLevelScoresByID(miniid);
                    int len=levelScores.Count;
                    int lastScore = len-1;
                    // If no mini score is recorded yet, the score already set from the victory
                    // state stays on screen.
                    if (lastScore >= 0)
                    {
                        collectedScore = levelScores[lastScore];
                        view.SetScore(collectedScore, scoreText, separator, isStarsNew, collectedStars);
                        view.SetHappinessScore(uiState.victoryView.happinessScore, separator);
                    }
                    IMiniChar mc = miniCharDic.getMiniCharByID(miniid);
                    // The mini title receives the number of recorded scores.
                    string str = localizationService.GetText("minivictory_title", levelScores.Count.ToString());
                    view.SetStr(str, mc.detail);
                }
                // Runs for every mini level, even when currentMiniID is not positive.
                RefreshLevelProgress();
            }
            else
            {
                _screenId = "Victory";
            }
            // The first dispatch reports the 1-based level as cleared; a second report is added
            // only for boss levels.
            missionDone.Dispatch(new MissionVO(1, (levelList.currentLevelIndex + 1), 1, false));
            if (levelList.level.hasBoss)
            {
                missionDone.Dispatch(new MissionVO(3, (levelList.currentLevelIndex + 1), 1, false));
            }

            //level 从1开始计数，index为0-999
            if(levelList.currentLevelIndex < 999)
            {
                //为了封装性，这里不去分析userModel，直接交给missionModel去做逻辑，最终保存数据的时候一起存储
                missionDone.Dispatch(new MissionVO(8, 0, 1, false));
            }
            //收集不同色块小任务
            missionDone.Dispatch(new MissionVO(15, 10, uiState.victoryView.GetColorCount(ColorId.Color0), true));
            // Each of the six colours is reported with its own sub-code, then the total is
            // reported; the same pattern follows for the most of each colour cleared in one move.
            // The final true argument is passed with these counts and with the star total in
            // syncUserStars, but not with the level reports.
            missionDone.Dispatch(new MissionVO(15, 11, uiState.victoryView.GetColorCount(ColorId.Color1), true));
            missionDone.Dispatch(new MissionVO(15, 12, uiState.victoryView.GetColorCount(ColorId.Color2), true));
            missionDone.Dispatch(new MissionVO(15, 13, uiState.victoryView.GetColorCount(ColorId.Color3), true));
            missionDone.Dispatch(new MissionVO(15, 14, uiState.victoryView.GetColorCount(ColorId.Color4), true));
            missionDone.Dispatch(new MissionVO(15, 15, uiState.victoryView.GetColorCount(ColorId.Color5), true));
            missionDone.Dispatch(new MissionVO(15, 17, uiState.victoryView.GetTotalColorCount(), true));
            //单次收集某种色块小任务
            missionDone.Dispatch(new MissionVO(16, 10, uiState.victoryView.GetMaxColorCountByOneMove(ColorId.Color0), true));
            missionDone.Dispatch(new MissionVO(16, 11, uiState.victoryView.GetMaxColorCountByOneMove(ColorId.Color1), true));
            missionDone.Dispatch(new MissionVO(16, 12, uiState.victoryView.GetMaxColorCountByOneMove(ColorId.Color2), true));
            missionDone.Dispatch(new MissionVO(16, 13, uiState.victoryView.GetMaxColorCountByOneMove(ColorId.Color3), true));
            missionDone.Dispatch(new MissionVO(16, 14, uiState.victoryView.GetMaxColorCountByOneMove(ColorId.Color4), true));
            missionDone.Dispatch(new MissionVO(16, 15, uiState.victoryView.GetMaxColorCountByOneMove(ColorId.Color5), true));
            missionDone.Dispatch(new MissionVO(16, 17, uiState.victoryView.GetTotalMaxColorCountByOneMove(), true));
            // For mini levels this receives the mini star count, so the rank delay follows that
            // value.
            ShowScoreRank(collectedStars);
            RefreshNextGoal();
            view.Refresh();
            OnRefreshGameUI(scoreAndObjectivesArgs.progress, scoreAndObjectivesArgs.completionPercentage);

            // The puzzle mission signal is sent last, after every other mission report of this
            // screen.
            puzzleMissionDone.Dispatch();
        }

        /// <summary>
        /// The refill badge needs all three: the energy system is on, the level has a boss, and it
        /// is the first clear of the newest level. For example, index 9 with maxLevelIndex 10 and
        /// isMaxLevelNew set passes the last test.
        /// </summary>
        bool ShouldShowRefillBadge()
        {
            bool isTheFirstTimeLevelBeaten = levelList.currentLevelIndex + 1 == user.maxLevelIndex && user.isMaxLevelNew;
            return settings.useEnergySystem
                && levelList.level.hasBoss
                && isTheFirstTimeLevelBeaten;
        }

        /// <summary>
        /// Chooses which character to animate: the mini level's character for mini levels,
        /// otherwise the avatar the user is fighting with.
        /// </summary>
        private void RefreshSumikkoAnimation()
        {
            LevelType.TypeID levelType = LevelType.GetLevelType(levelList.currentLevelIndex);
            if (levelType == LevelType.TypeID.Mini)
            {
                int miniid = user.miniLevelData.currentMiniID;
                ICharacterInfo avatar = avatar_dic.GetCharacterByMiniID(miniid);
                view.currentFightAvatar = avatar.GetAvatarType();
            }
            else
            {
                ICharacterInfo avatar = avatar_dic.GetCharacterByID(user.avatarData.currentFightAvatarID);
                view.currentFightAvatar = avatar.GetAvatarType();
            }
        }

        /// <summary>
        /// Computes and grants the coin, gold and energy rewards for the cleared level, shows them,
        /// and syncs the coin change with the server. doneAction, if given, runs when the server
        /// sync calls back; RefreshView passes none.
        /// </summary>
        private void GetLevelAward(Action doneAction = null)
        {
            // By default a first clear means the newest level was just beaten. Event levels use
            // different sources: with eventJumpLevel set, the one-shot isNewLevel flag (read and
            // then cleared here), otherwise isMaxLevelNew alone. Event-special levels always count
            // as a first clear.
            bool isTheFirstTimeLevelBeaten = levelList.currentLevelIndex + 1 == user.maxLevelIndex && user.isMaxLevelNew;
            if (LevelType.IsEventLevel(levelList.currentLevelIndex))
            {
                if( activity.eventJumpLevel)
                {
                    isTheFirstTimeLevelBeaten = uiState.victoryView.isNewLevel;
                    uiState.victoryView.isNewLevel = false;
                }else
                {
                    isTheFirstTimeLevelBeaten = user.isMaxLevelNew;
                }
            }else if(LevelType.IsEventSpecialLevel(levelList.currentLevelIndex))
            {
                isTheFirstTimeLevelBeaten = true;
            }
            ICustomLevel level = customLevelDic.GetItemByLevel(levelList.currentLevelIndex);
            // With no level config, zero rewards are shown and the method stops; no mission,
            // server sync or main-line mail happens.
            if (level == null)
            {
                view.SetAward(0, 0, 0, 0);
                return;
            }

            int coinReward = level.coin_award;
            int goldReward = 0;
            int firstReward = 0;
            int energy = (!isTheFirstTimeLevelBeaten) ? 0 : level.energy_award;
            bool hasCoinDouble = false;
            if (isTheFirstTimeLevelBeaten)
            {
                firstReward = level.first_award;
                // Doubling applies when the 1-based level lies within
                // coinDoubleLevel..coinDoubleLevelMax, both ends included, and coinDoubleAvatar is
                // 0 (any avatar) or matches the fighting avatar's id divided by 1000.
                if (activity.coinDoubleLevel <= levelList.currentLevelIndex + 1 &&
                    activity.coinDoubleLevelMax >= levelList.currentLevelIndex + 1 )
                {
                    if ( (activity.coinDoubleAvatar == 0 )|| (activity.coinDoubleAvatar == user.avatarData.currentFightAvatarID / 1000) )
                    {
                        firstReward *= 2;
                        coinReward *= 2;
                        hasCoinDouble = true;
                    }
                }
                int temp = coinReward;
                // When the first-clear multiplier changes the coin value, the first-clear bonus is
                // scaled by the same whole-number factor: 100 coins raised to 300 gives a factor
                // of 3, so a first reward of 50 becomes 150.
                coinReward = FirstCoinMultiple.GetMultipleCoin(coinReward);
                if (temp != coinReward)
                {
                    firstReward = firstReward * (coinReward / temp);
                    hasCoinDouble = true;
                }
            }

            view.SetCoinDouble(hasCoinDouble);

            int curAvatarIndex = user.avatarData.currentFightAvatarID;
            // The gold reward is paid when the level names no best character (best_char 0) or when
            // the fighting avatar's type matches best_char divided by 1000.
            int curAvatarType = curAvatarIndex / CharacterConstants.CHARACTER_NUM_LIMIT;
            int bestAvatarType = level.best_char > 0 ? level.best_char / 1000 : 0;
            if (level.best_char == 0 || curAvatarType == bestAvatarType)
            {
                goldReward = level.best_award;
            }
            // Energy is added to the user directly; coins and gold are applied below through
            // HandleCoin.
            user.energy += energy;
            view.SetAward(coinReward + firstReward, goldReward, energy, bestAvatarType);
            missionDone.Dispatch(new MissionVO(7, user.avatarData.GetAvatarType(curAvatarIndex), 1, false));

            // The coin and gold change is sent with the tag "Vict" plus the 1-based level; the
            // callback ignores the server reply and only runs doneAction.
            pitaya.syncEcnomicLaw(
                user.HandleCoin(
                    0,
                    coinReward + firstReward,
                    goldReward),
                "Vict" + (levelList.currentLevelIndex + 1),
                delegate(string json)
                {
                    if (doneAction != null)
                    {
                        doneAction();
                    }
                }
            );
            var levelId = levelList.currentLevelIndex +1;
            // A main-line reward is granted once per 1-based level: the level is recorded in
            // dicMainLineLevelRewarded before the reward mail is added, and the user is saved at
            // once.
            if (mainLineRewardConfigList.DicMainLineRewardConfig.ContainsKey(levelId)
                    && !user.dicMainLineLevelRewarded.ContainsKey(levelId))
            {
                var mainlineRewardConfig = mainLineRewardConfigList.GetConfigByLevel(levelId);
                if (mainlineRewardConfig != null)
                {
                    user.dicMainLineLevelRewarded.Add(levelId,mainlineRewardConfig.mid);
                    user.AddLocalMail(mainlineRewardConfig.mid, -1);
                    saveUser.Dispatch(true);
                }
            }

        }

        /// <summary>
        /// Tells the view the level type, then shows event-shop currency for activity levels that
        /// have a shop event, or the treasure rewards for treasure levels. Other level types get no
        /// extra award.
        /// </summary>
        private void SetEventAward()
        {
            LevelType.TypeID levelType = LevelType.GetLevelType(levelList.currentLevelIndex);
            view.SetAwardType(levelType);
            if ((activity.eventShopEventID > 0) && (levelType == LevelType.TypeID.Activity))
            {
                int levelStar = uiState.victoryView.totalStars;
                int totalCount = uiState.victoryView.eventCurreyCount;
                // The currency earned is one per star. With 20 already held and 3 stars the view
                // shows 20, 3 and 23.
                int addCount = levelStar;
                int resultCount = totalCount + addCount;
                string textDesc = localizationService.GetText("shop_number");

                // The currency icon is taken from the first shop item of the event; with no items
                // it stays empty.
                string icon = string.Empty;
                var items = eventShopItemList.GetItemsByEventID(activity.eventShopEventID, activity.eventShopEventnum);
                if(items.Count > 0)
                    icon = items[0].currencyIcon;

                view.SetEventAward(string.Concat(totalCount,textDesc),
                    string.Concat(addCount,textDesc),
                    string.Concat(resultCount,textDesc),
                    icon);

                // The amount passed to both user calls is resultCount, the displayed total, and
                // not only the stars earned.
                user.eventShopData.AddEventCurrency(activity.eventShopEventID, resultCount);
                user.AddEventDropTimes(activity.eventMapId, resultCount);
            }
            else if (levelType == LevelType.TypeID.Treasure)
            {
                RefreshTreasureLevelAward();
            }
        }

        /// <summary>
        /// Handler for the view's next button. unlockLevel.state is set to 1 here and to 0 by Quit
        /// and OnMiniQuit.
        /// </summary>
        private  void StartNextLevel()
        {
            uiState.unlockLevel.state = 1;
            audioService.Play(AudioId.NeutralButton);
            // Step code 50 marks a next press for this level in the funnel.
            int trackKey = (levelList.currentLevelIndex + 1) * 100 + 50;
            trackFunnel.Dispatch(trackKey, "pushed Go to Next of level   " + (levelList.currentLevelIndex + 1));
            AdvanceToNextLevel(true);
        }

        /// <summary>
        /// Event-special and serial levels return to their own screens; every other level goes
        /// through AdvanceToNextLevel without starting the next level.
        /// </summary>
        private void Quit()
        {   
            uiState.unlockLevel.state = 0;
            audioService.Play(AudioId.NeutralButton);
            if(LevelType.IsEventSpecialLevel(levelList.currentLevelIndex))
            {
                managedViewEvent.Dispatch("!ShowEventSpecialVictory");
            }else if(LevelType.IsSerialLevel(levelList.currentLevelIndex))
            {
                managedViewEvent.Dispatch("!ShowSerialLevel");
            }else{
                AdvanceToNextLevel(false);
            }
        }

        /// <summary>
        /// Restarts the same level with an empty parameter and clears isMaxLevelNew, so the checks
        /// that read that flag do not treat a replay as the first clear.
        /// </summary>
        private void Restart()
        {
            audioService.Play(AudioId.NeutralButton);
            updateAppUI.Dispatch();
            restartLevel.Dispatch("");
            user.isMaxLevelNew = false;
        }

        private void PlayVictorySound()
        {
            audioService.Play(AudioId.LevelWon);
        }

        /// <summary>
        /// num indexes _starSounds, so it must be 0, 1 or 2; any other value throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private void PlayStarAudio(int num)
        {
            AudioId audioId = _starSounds[num];
            audioService.Play(audioId);
        }

        /// <summary>
        /// Picks the screen that follows the results. Event levels are judged by the next index,
        /// while the treasure and long-challenge branches are judged by the current one; all other
        /// levels follow the main-line path. The game is always removed first.
        /// </summary>
        private void AdvanceToNextLevel(bool autoStartNextLevel)
        {
            removeGame.Dispatch();
            int nextlevel = levelList.currentLevelIndex + 1;
            ICornerAnim cornerAnimConfig;
            if (LevelType.IsEventLevel(nextlevel)) // 活动地图
            {
                // When a corner animation is configured for the next event level, the world map is
                // opened to play the unlock and the method returns early, so the first-clear
                // PlayerPrefs flag below is not written on that path.
                if (user.newLevelIndex > 0)
                {
                    cornerAnimConfig = ModelInstance.Instance.cornerAnimationList.GetCornerAnimByLevel(nextlevel);
                    if (cornerAnimConfig != null) // 显示解锁区域
                    {
                        uiState.worldMap.autoStartNextLevel = autoStartNextLevel;
                        uiState.worldMap.autoNextLevel = nextlevel;
                        uiState.worldMap.unlockNewLevel = true;
                        managedViewEvent.Dispatch("!ShowEventWorldMap");
                        return;
                    }
                    uiState.worldMap.autoStartNextLevel = autoStartNextLevel;
                    uiState.worldMap.autoNextLevel = nextlevel;
                    uiState.worldMap.unlockNewLevel = false;
                } else
                {
                    uiState.worldMap.autoStartNextLevel = autoStartNextLevel;
                    uiState.worldMap.autoNextLevel = nextlevel;
                    uiState.worldMap.unlockNewLevel = false;
                }

                // Passing beyond the last event-area level on a map not yet marked sets its
                // PlayerPrefs flag to 1 and saves at once, so isFirstEventClear is false on later
                // visits.
                if(isFirstEventClear && nextlevel > LevelType.EVENT_AREAR_MAX_LEVEL)
                {
                    PlayerPrefs.SetInt("FirstEventClear"+activity.eventMapId,1);
                    PlayerPrefs.Save();

                    managedViewEvent.Dispatch("!ShowEventWorldMap");
                }
                else if(autoStartNextLevel && nextlevel <= LevelType.EVENT_AREAR_MAX_LEVEL)
                {
                    // The index is moved forward before the cleanup and start events, so the event
                    // level that starts is the next one.
                    levelList.currentLevelIndex = nextlevel;
                    managedViewEvent.Dispatch("!RestartCleanup");
                    managedViewEvent.Dispatch("!StartEventLevel");
                }
                else
                {
                    managedViewEvent.Dispatch("!ShowEventWorldMap");
                }
            }else if(LevelType.IsTreasureLevel(levelList.currentLevelIndex))
            {	//宝箱关卡
                // Treasure levels go back to the event map if they were entered from it; otherwise
                // they quit to the main map.
                if(levelList.isInEventMap)
                {
                    managedViewEvent.Dispatch("!ShowEventWorldMap");
                }else
                {
                    managedViewEvent.Dispatch("!Quit");
                }
            }else if (LevelType.IsLongChallengeLevel(levelList.currentLevelIndex)){
            	// Long-challenge levels dispatch an event only when inside the event map;
            	// otherwise this method only removes the game.
            	if(levelList.isInEventMap)
            	{
            		managedViewEvent.Dispatch("!ShowEventWorldMap");
            	}
            }else // 不是活动关卡，继续普通关卡逻辑
            {
            	//主线关卡点击下一关
                levelList.currentLevelIndex = nextlevel;
                // The index is moved forward and announced before the checks below, so they
                // compare against the new level.
                currentLevelIndexChanged.Dispatch();
                
                bool hasNewMapOpened =
                    (levelList.currentLevelIndex == user.maxLevelIndex) && user.isMaxLevelNew;

                // Past the last available level the main map is opened with retryLevel set to
                // settings.maxLevel and auto-start off.
                if (nextlevel >= settings.maxLevel)
                {
                    uiState.worldMap.unlockNewLevel = hasNewMapOpened;
                    uiState.worldMap.autoStartNextLevel = false;
                    uiState.worldMap.retryLevel = settings.maxLevel;
                    managedViewEvent.Dispatch("!Quit");
                    return;
                }
                // A newly opened map takes priority: the flag is cleared and the avatar-advance
                // screen runs, while autoStartNextLevel and retryLevel are stored on the world map
                // state.
                if (hasNewMapOpened)
                {
                    user.isMaxLevelNew = false;
                    uiState.worldMap.autoStartNextLevel = autoStartNextLevel;
                    uiState.worldMap.retryLevel = nextlevel;
                    uiState.worldMap.unlockNewLevel = hasNewMapOpened;
                    managedViewEvent.Dispatch("!AdvanceAvatar");
                }
                else if (autoStartNextLevel)
                {
                    HandleNextLevel();
                }
                else
                {
                    managedViewEvent.Dispatch("!Quit");
                }
            }
        }
        /// <summary>
        /// Starts the next main-line level after AdvanceToNextLevel has already moved
        /// currentLevelIndex. nextlevel is currentLevelIndex + 1 and is the key for both the
        /// unlock-config lookup and the max_lock_level check. The method always returns true.
        /// </summary>
        private bool HandleNextLevel()
        {	//主线关卡开始下一关
            int nextlevel = levelList.currentLevelIndex + 1;

            ILevelUnlock levelUnlock = levelUnlockList.GetLevelUnlockConfig(nextlevel);
            if (levelUnlock != null)
            {
                if (user.max_lock_level >= nextlevel) //进入过章节解锁界面的玩家跳过章节解锁界面
                {
                    // currentMapStartLevel is set to the current index before the cleanup and
                    // restart events.
                    user.currentMapStartLevel = levelList.currentLevelIndex;
                    managedViewEvent.Dispatch("!RestartCleanup");
                    managedViewEvent.Dispatch("!Restart");
                }
                else
                {
                    // The unlock screen is shown for nextlevel, and the UI mask is released one
                    // second later on the main thread.
                    uiState.unlockLevel.currentUnlockLevel = nextlevel;
                    managedViewEvent.Dispatch("!RestartUnlock");
                    Loom.QueueOnMainThread(delegate {
                        NGUIMask.CurrentInstance.UnlockUI();
                    }, 1f);
                }
            }
            else
            {
                user.currentMapStartLevel = levelList.currentLevelIndex;
                managedViewEvent.Dispatch("!RestartCleanup");
                managedViewEvent.Dispatch("!Restart");
            }
            return true;
        }

        /// <summary>
        /// Sends the next-button funnel step for current indices up to 37. The key is (level + 1) *
        /// 20 - 1, so index 10 gives level 10, key 219 and "level10_next_button".
        /// </summary>
        public void TrackFunnel()
        {
            if (levelList.currentLevelIndex - 1 <= 36)
            {
                int level = levelList.currentLevelIndex - 1 + 1;
                int trackKey = (level + 1) * 20 - 1;
                string desc = "level" + level + "_next_button";
                trackFunnel.Dispatch(trackKey, desc);
            }
        }

        /// <summary>
        /// Sums the stars over main and event levels and sends them with this level's result to the
        /// server. The total is also reported as a mission value. An empty user name is replaced by
        /// the localized default and stored on the user before sending.
        /// </summary>
        private void syncUserStars(int current_level, int level_stars, int level_score)
        {
            int usestar = 0;
            List<int> list = user.levelStars;
            foreach (int s in list)
            {
                usestar = usestar + s;
            }
            list = user.eventLevelStars;
            foreach (int s in list)
            {
                usestar = usestar + s;
            }
            if (string.IsNullOrEmpty(user.userName))
            {
                user.userName = localizationService.GetText("common_new_defaultname");
            }
            pitaya.syncPlayerData(user.userName,
                user.avatar,
                usestar,
                user.levelStars.Count,
                current_level,
                level_stars,
                level_score,
                user.recieve_heart,
                user.eventLevelScores.Count, 
                user.currentBanner,
                null,
                false);

            missionDone.Dispatch(
                new MissionVO(
                    2,
                    0,
                    usestar,
                    true
                )
            );
        }

        /// <summary>
        /// For a mini level with a positive id and at least three recorded scores, the mini result
        /// screen opens; in every other case the screen is cancelled. Both events are prefixed with
        /// the _screenId set in DoShow.
        /// </summary>
        private void OnMiniQuit()
        {
            uiState.unlockLevel.state = 0;
            audioService.Play(AudioId.NeutralButton);
            LevelType.TypeID levelType = LevelType.GetLevelType(levelList.currentLevelIndex);
            if (levelType == LevelType.TypeID.Mini)
            {
                int miniid = user.miniLevelData.currentMiniID;
                if (miniid > 0)
                {
                    IMiniChar mc = miniCharDic.getMiniCharByID(miniid);
                    List<int> scores = user.miniLevelData.GetLevelScoresByID(miniid);
                    if (scores.Count >= 3)
                    {
                        managedViewEvent.Dispatch(_screenId + "!ShowMiniResult");
                        return;
                    }
                }
            }
            managedViewEvent.Dispatch(_screenId + "!Cancel");
        }

        /// <summary>
        /// Writes each objective's text as collected/target, for example "3/10", then passes the
        /// list to the view to build its icons.
        /// </summary>
        private void OnRefreshGameUI(IList<ObjectiveProgress> progress, float completionPercentage)
        {
            foreach (ObjectiveProgress objective in progress)
            {
                objective.displayText = string.Format("{0}/{1}", objective.collected, objective.target);
            }

            view.InitIcons(progress);
        }

        /// <summary>
        /// Shows the progress through the current mini character's levels, built from its recorded
        /// scores.
        /// </summary>
        private void RefreshLevelProgress()
        {
            List<int> precessState = GetLevelScoreState(user.miniLevelData.GetLevelScoresByID(user.miniLevelData.currentMiniID));
            view.SetMiniLevelsProgress(precessState);
        }

        //组织向View 层传递
        private List<int> GetLevelScoreState(List<int> miniLevelScore)
        {

            // Always three slots: 1 for a level already played, 0 for the next one, -1 for those
            // after it. One score gives [1, 0, -1], none gives [0, -1, -1], and three or more give
            // [1, 1, 1].
            List<int> list = new List<int>();
            for (int i = 0; i < 3; i++)
            {
                int ret = -1;
                if (i < miniLevelScore.Count)
                {
                    ret = 1;
                } else if (i == miniLevelScore.Count) {
                    ret = 0;
                } else {
                    ret = -1;
                }
                list.Add(ret);
            }
            return list;
        }

        /// <summary>
        /// Shows the next corner unlock and the next avatar unlock beyond user.maxLevelIndex. Event
        /// levels are skipped, so the view keeps what it had.
        /// </summary>
        private void RefreshNextGoal()
        {
            if (LevelType.IsEventLevel(levelList.currentLevelIndex))
            {
                return;
            }

            int start = 0;
            int end = 1;
            int current = user.maxLevelIndex;
            IDictionary<int, IUnlockConfig> cornerDic = unlockConfigList.unlockCornerDic;
            IDictionary<int, IUnlockConfig> avatarDic = unlockConfigList.unlockAvatarDic;

            // The corner goal is shown only on a first clear of the newest level; otherwise it is
            // hidden.
            bool hasNewMapOpened = (levelList.currentLevelIndex + 1 == user.maxLevelIndex) && user.isMaxLevelNew;

            if (hasNewMapOpened)
            {
                // start holds the previous key visited. With keys in ascending order 10 and 25 and
                // current 18, the first key above 18 is 25, so the bar reads (18 - 10) / (25 -
                // 10), about 0.53, and the text gets 7 levels remaining. If no key is above
                // current, the corner is left unchanged.
                foreach (KeyValuePair<int, IUnlockConfig> kvp in cornerDic)
                {
                    end = kvp.Key;

                    if (end > current)
                    {
                        view.SetNextCorner(kvp.Value.pic, 
                            localizationService.GetText(kvp.Value.desc, end - current), 
                            (float) (current - start) / (float) (end - start), true);
                        break;
                    }
                    start = end;
                }
            }
            else
            {
                view.SetNextCorner(System.String.Empty, System.String.Empty, 0, false);
            }

            // The first avatar unlock above current that the user does not already own is shown;
            // its text gets the unlock level itself, not the levels remaining.
            foreach (KeyValuePair<int, IUnlockConfig> kvp in avatarDic)
            {
                end = kvp.Key;

                if (end > current)
                {
                    if (IsGetAvatar(kvp.Value.id))
                    {
                        continue;
                    }
                    view.SetNextAvatar(kvp.Value.pic, localizationService.GetText(kvp.Value.desc, end));
                    break;
                }
            }
        }

        /// <summary>
        /// Three config ids are mapped to avatar type values and checked against the user's
        /// avatars; any other id counts as not owned, so it can still be shown as a goal.
        /// </summary>
        private bool IsGetAvatar(int id)
        {
            if (id == 301)
            {
                return user.avatarData.IsGotWithAvatarType(4000);
            }
            else if (id == 302)
            {
                return user.avatarData.IsGotWithAvatarType(1000);
            }
            else if (id == 303)
            {
                return user.avatarData.IsGotWithAvatarType(5000);
            }

            return false;
        }

        /// <summary>
        /// Sources for the treasure rewards drawn in RefreshTreasureLevelAward.
        /// </summary>
        [Inject]
        public ITreasureBoxList treasureBoxList { get; set; }

        [Inject]
        public IRewardDic rewardDic { get; set; }

        [Inject]
        public IRewardHelper rewardHelper { get; set; }

        /// <summary>
        /// 显示宝箱奖励
        /// </summary>
        public void RefreshTreasureLevelAward()
        {
            // The base box is drawn once using the rewards this box has already given, and the
            // draw is recorded on the user so that later draws know about it.
            int baseID = TreasureBoxConstants.GetBaseBoxID(levels.currentLevelIndex);

            Dictionary<int, int> dicBaseBoxRewards = user.GetTreasureBoxRewards(baseID);
            ITreasureBox baseBox = treasureBoxList.GetTreasure(baseID, dicBaseBoxRewards);

            user.SetTreasureBoxReward(baseID, baseBox.rewardId, 1);

            IReward baseReward = rewardDic.GetItemByID(baseBox.rewardId);
            ITreasureBox tempBox = null;

            // The activity ratio repeats every award, with a minimum of 1. The base box repeats
            // its single drawn reward, while each extra box below is drawn again on every repeat.
            int multiple = ModelInstance.Instance.acitivtyConfigService.treasureRewardUpRatio;
            if (multiple < 1)
            {
                multiple = 1;
            }
            for (int i = 0 ; i < multiple ; i ++)
            {
                view.AddTreasureAward("treasure_box_1",
                    baseReward.icon,
                    "X" + baseReward.num,
                    true, 0);
                rewardHelper.AddRewardByID(baseBox.rewardId, false);
            }

            if (uiState.victoryView.treasureBoxIDs.Count > 0)
            {
                Dictionary<int, int> ids = uiState.victoryView.treasureBoxIDs;
                // Extra boxes collected in play are handled in ascending id order. Each id is
                // opened as many times as its count, times the ratio.
                List<int> keys = new List<int>(ids.Keys);
                keys.Sort();

                int rewardType = 0;
                int offX = 1;
                for (int j = 0; j < keys.Count; j++)
                {
                    int id = keys[j];
                    rewardType = TreasureBoxConstants.GetBoxIDType(levels.currentLevelIndex, id);

                    for (int multipleIndex = 0 ; multipleIndex < multiple ; multipleIndex ++)
                    {
                        for (int i = 0 ; i < ids[id] ; i ++)
                        {
                            dicBaseBoxRewards = user.GetTreasureBoxRewards(id);
                            tempBox = treasureBoxList.GetTreasure(id, dicBaseBoxRewards);
                            user.SetTreasureBoxReward(id, tempBox.rewardId, 1);

                            baseReward = rewardDic.GetItemByID(tempBox.rewardId);
                            // The display offset starts at -10 and moves 10 further for each extra
                            // box shown (-10, -20, -30 and so on).
                            view.AddTreasureAward("treasure_box_" + (rewardType + 1),
                                baseReward.icon,
                                "X" + baseReward.num,
                                false, -10 * offX);

                            rewardHelper.AddRewardByID(tempBox.rewardId, false);
                            offX ++;
                        }
                    }
                }
            }

            // The collected box ids are cleared after granting, so a later call does not award the
            // same boxes again.
            view.ResetTreasureAwards();
            uiState.victoryView.treasureBoxIDs.Clear();
        }
    }
}
