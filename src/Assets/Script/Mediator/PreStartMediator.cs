/*
 * Drives the screen shown before a level starts. RefreshView fills in the title, energy cost,
 * objectives, prepare items, recommended avatar and ad button, and stores custom_level,
 * prepareItem and best_char, which the later handlers read, so it must run before any button
 * handler. Pressing start goes StartGame → StartGameEnergySystem, which either calls BeginLevel at
 * once or, when the level has three prepare items, calls StartLuckBonus. StartLuckBonus sets
 * waitForBonus and asks for a lucky bonus; the diceResult signal then reaches OnStartDiceResult,
 * which stores luckBonus and calls BeginLevel. BeginLevel spends energy and saves, then after a
 * delay builds passiveSkillData and requests game loading. The ad button state is worked out from
 * pitayaService's synced server date plus the real time that has passed since the sync.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using System.Text;

namespace Alsanor.Hex4
{
	public class PreStartMediator : ManagedMediator<IPreStartView>
	{
        /// <summary>
        /// Built on the inherited UI_EVENT prefix. It is dispatched only from StartGameLifeSystem,
        /// either directly or from the lives purchase completion handler.
        /// </summary>
        const string UI_EVENT_START_GAME = UI_EVENT + "!Start";    

        /// <summary>
        /// Invoked by OnGameLoaded when gameLoaded fires. RefreshView and OnHide set it to null so
        /// a callback from an earlier visit cannot run after the screen is reopened or hidden.
        /// </summary>
        private Action _onGameLoaded = null;

        /// <summary>
        /// Set to true by StartLuckBonus and set back to false by the first accepted dice result,
        /// RefreshView or OnHide. OnStartDiceResult ignores results while it is false, so a lucky
        /// bonus result that arrives at any other time cannot start a level.
        /// </summary>
        private bool waitForBonus = false;
        /// <summary>
        /// The lucky bonus item from the last accepted dice result. StartGameEnergySystem clears it
        /// when there are fewer than three prepare items. initPassiveSkillData adds its item_id to
        /// the skill list and stores it as bonusItem.
        /// </summary>
        private Custem_Level_Item luckBonus = null;
        /// <summary>
        /// The recommended avatar, resolved through the user's avatar data from
        /// custom_level.best_char. A value of zero or less means there is no recommendation:
        /// RefeshRecommend then hides the avatar button and shows tutorial text instead.
        /// </summary>
        private int best_char;

        /// <summary>
        /// Holds the estimated server time at which the player confirmed the rewarded ad. It is
        /// written to the user only in SaveAdDateTime at game start, and only if the dice buff is
        /// selected then.
        /// </summary>
        private DateTime tmplastVedioAdDateTime_4 = DateTime.Now;

        /// <summary>
        /// Item id of the selectable slot that turns the lucky bonus into a gold bonus. It is kept
        /// out of the passive skill ids and out of the buy-tracking loop, and is tracked separately
        /// in AddBoostTracking.
        /// </summary>
        public static int DICE_BUFF_ID = 10999;

        [Inject]
        public IUser user { get; set; }
        
		[Inject]
		public ILevelList levelList { get; set; }
		
        [Inject]
        public GameLoadedSignal gameLoaded { get; set; }
        
        [Inject]
        public LevelToObjectivesSignal levelToObjectives { get; set; }
        
        [Inject]
        public IBuyEnergyEnvironment buyEnergyEnvironment { get; set; }
        
        [Inject]
        public IBuyLivesEnvironment buyLivesEnvironment { get; set; }
        
        [Inject]
        public IBuyCoinEnvironment buyCoinEnvironment { get; set; }                
        
        [Inject]
        public IImageCachingService imageCachingService {get; set;}
        
        [Inject]
        public IRoundStats roundStats {get; set;}
        
        [Inject]
        public ISettings settings {get; set;}
        
        [Inject]
        public IGame game {get; set;}
        
        [Inject]
        public IEnergy energy {get; set;}
        
        [Inject]
        public SaveUserSignal saveUser {get; set;}

        [Inject]
        public IThemeLevelList themeList {get; set;}

        [Inject]
        public ISkillDic skillDic {get; set;}

        [Inject]
        public IAvatarItemDic itemDic {get; set;}

        [Inject]
        public ICustomLevelDic customLevelDic {get; set;}

        [Inject]
        public IPassiveSkillDataPerRound passiveSkillData { get; set; }

        [Inject]
        public IBuffDic buffDic { get; set; }

        [Inject]
        public LuckyBonusResultSignal diceResult { get; set; }
        
        [Inject]
        public ICommonConfirm commonConfirmContext { get; set; }

        [Inject]
        public UpdateAppUISignal updateAppUI { get; set; }

        [Inject]
        public CommonSignal commonSignal { get; set; }
        [Inject]
        public ILocalizationService localizationService { get; set; }

        [Inject]
        public ICharacterInfoList characterInfoList { get; set; }

        [Inject]
        public ICommonArgs commonArgs { get; set; }

        /// <summary>
        /// This property and pitayaService share one interface type. The file reads serverDate
        /// through both, and only pitayaService is updated by RespGetServerDate.
        /// </summary>
        [Inject]
        public global::Pitaya.Services.IPitayaService pitaya { get; set; }

        [Inject]
        public IAvatarAnimationList avatarAnimations { get; set; }

        /// <summary>
        /// Has the same type as itemDic. RefreshAvatar resolves the avatar's owned items through
        /// this one.
        /// </summary>
        [Inject]
        public IAvatarItemDic avatarItemDic { get; set; }

        [Inject]
        public IMiniCharDic miniChars { get; set; }

        [Inject]
        public GetLuckyBonusSignal getLuckyBonus { get; set; }

  		[Inject]
		public IBuyCurrencyEnvironment buyCurrencyEnvironment { get; set; }

        [Inject]
        public CommonTutorialSignal commonTutorialSignal { get; set; }

        [Inject]
        public PlayUIAnimationSignal playUIAnimationSignal { get; set; }

        [Inject]
        public UpdateAvatarProfileSignal updateAvatarProfileSignal { get; set; }

        [Inject]
        public IDiceBuffDic diceBuffDic { get; set; }

        [Inject]
        public TrackBoostSignalCrossContex trackBoostSignal { get; set; }

        [Inject]
        public TrackFunnelSignal trackFunnel { get; set; }

        [Inject]
        public IUIState uiState { get; set; }

        [Inject]
        public UpdateFightAvatarSignal updateFightAvatarSignal { get; set; }

        [Inject]
        public IAchievementsService achivementService { get; set; }

        [Inject]
        public IActivityConfig activity { get; set; }

        [Inject]
        public MissionDoneSignal missionDone { get; set; }

        [Inject]
        public IAdConfigDic adConfigDic{ get; set; }

        [Inject]
        public global::Pitaya.Services.IPitayaService pitayaService{ get; set; }

        /// <summary>
        /// Every subscription made here has a matching removal in TearDown. If you add a handler
        /// here but not there, it will be called twice after the mediator is wired again.
        /// </summary>
        protected override void WireUp ()
        {
            view.onStart += StartGame;
            view.onCancel += Cancel;
            view.onAvatar += OpenAvatar;
            view.onDice += OnDice;
            view.onBuyCurrency += OnBuyCurrency;
            view.onBuyCoin += OnBuyCoin;
            view.onUpdateUI += OnUpdateUI;
            view.onSwitchAvatar += OnSwitcAvatar;
            view.onVedioAdFinish += OnVedioAdFinish;
            view.onShowVedioAd += OnShowVedioAd;
            // This listener resumes the start flow after StartLuckBonus has dispatched
            // getLuckyBonus.
            diceResult.AddListener(OnStartDiceResult);
            gameLoaded.AddListener(OnGameLoaded);
            updateAppUI.AddListener(SyncCoinCurrency);
            updateFightAvatarSignal.AddListener(OnUpdateFightAvatar);

            view.onSNSShareTest += OnSNSShareTest;
        }

        protected override void TearDown ()
        {
            view.onStart -= StartGame;
            view.onCancel -= Cancel;
            view.onAvatar -= OpenAvatar;
            view.onDice -= OnDice;
            view.onBuyCurrency -= OnBuyCurrency;
            view.onBuyCoin -= OnBuyCoin;
            view.onUpdateUI -= OnUpdateUI;
            view.onSwitchAvatar -= OnSwitcAvatar;
            view.onVedioAdFinish -= OnVedioAdFinish;
            view.onShowVedioAd -= OnShowVedioAd;
            gameLoaded.RemoveListener(OnGameLoaded);
            diceResult.RemoveListener(OnStartDiceResult);
            updateAppUI.RemoveListener(SyncCoinCurrency);
            updateFightAvatarSignal.RemoveListener(OnUpdateFightAvatar);

            view.onSNSShareTest -= OnSNSShareTest;
        }

        private void OnSNSShareTest(string path)
        {
            // The shared share state is reset first so fields from an earlier share do not carry
            // over. Then the local picture path and a fixed description are set before the share
            // screen opens.
            uiState.snsShareState.Reset();
            uiState.snsShareState.localSharePicPath = path;
            uiState.snsShareState.sharedesc = "samplegames text";
            managedViewEvent.Dispatch(_screenId + UI_EVENT + "!ShowSNSShare");
        }

        /// <summary>
        /// Rebuilds the screen for levelList.currentLevelIndex. Several later steps rely on the
        /// fields set here (custom_level, prepareItem, best_char), and the order matters:
        /// prepareItem is chosen before RefeshBuffItems reads it, and best_char is set before
        /// RefeshRecommend tests it.
        /// </summary>
        public override void RefreshView () 
        {
			view.isAdOpen = false;
            
            // While a loading handler instance exists the view stays hidden. Otherwise it is shown
            // and the menu appearance sound plays.
            if(LoadingHandler.CurrentInstance != null)
            {
                view.HideWhenLoading();
            } else 
            {
	            view.ShowAfterLoading();
	            
	            audioService.Play(AudioId.MenuAppearance, true);
            }
            
            // Dropping the pending callback and the bonus wait means a dice result or load event
            // left over from the previous visit cannot start a level.
            _onGameLoaded = null;   
            
            waitForBonus = false;          

            // The first level category that matches picks the title. Event levels also branch on
            // activity.eventMapId to choose the localization key.
            if(LevelType.IsEventLevel(levelList.currentLevelIndex))            
            {   
                if (activity.eventMapId == 23)
                {
                    view.titleText = localizationService.GetText("new_year_stage_title");
                }
                else if (activity.eventMapId == 81)
                {
                    // The offset from EVENT_AREAR_START_LEVEL is taken modulo EVENT_LEVEL_COUNT
                    // and then 1 is added, so numbering restarts in each block. For example, an
                    // offset of 13 with a count of 10 shows 4.
                    int eventLevel = levelList.currentLevelIndex - LevelType.EVENT_AREAR_START_LEVEL;
                    view.titleText = localizationService.GetText("Serial_Level_title", eventLevel % LevelType.EVENT_LEVEL_COUNT + 1);
                }
                else
                {
                    // Shows a 1-based number within the event area, so the level at
                    // EVENT_AREAR_START_LEVEL itself shows 1.
                    view.titleText = localizationService.GetText("summer_event_stage_title", levelList.currentLevelIndex + 1 - LevelType.EVENT_AREAR_START_LEVEL);
                }
            }
            else if(LevelType.IsTreasureLevel(levelList.currentLevelIndex))
            {
                // Shows a 1-based number counted from TREASURE_BASE_LEVEL.
                view.titleText = localizationService.GetText("bonus_stage_title", levelList.currentLevelIndex + 1 - LevelType.TREASURE_BASE_LEVEL);
            }
            else if (LevelType.IsEventSpecialLevel(levelList.currentLevelIndex))
            {
                view.titleText = localizationService.GetText("special_level_title_key");
            }
            else if(LevelType.IsSerialLevel(levelList.currentLevelIndex))
            {
                // The number shown is this level's position in serialLevelLevels plus one. If the
                // index is not in the list, IndexOf returns -1 and the title shows 0.
                int serialLevel = levelList.serialLevelLevels.IndexOf(levelList.currentLevelIndex) + 1;
                view.titleText = localizationService.GetText("Repeated_checkpoint_title", serialLevel);
            }
            else if (LevelType.IsLongChallengeLevel(levelList.currentLevelIndex))
            {
                int themId = ModelInstance.Instance.acitivtyConfigService.eventMapId;
                var info = ModelInstance.Instance.longChallengeConfig.GetChallengeInfo(themId,levelList.currentChallengeID);
                // A level at minLevelID shows 2 and the next one shows 3. This offset matches the
                // note below that the first level is not shown.
                int stageIndex = levelList.currentLevelIndex - info.minLevelID + 2;
                //First level does not show
                view.titleText = localizationService.GetText("longchallenge_level_prestart_title", stageIndex);
            }
            else 
            {
                // Plain levels show the 1-based level number.
                view.titleText = localizationService.GetText("ui_defeat_title", levelList.currentLevelIndex + 1);
            }
            
            view.buttonText = localizationService.GetText("button_play");
            view.energyButtonText = localizationService.GetText("button_play");
            // Must run before GetRequiredEnergy, because it overwrites levelList.level.energy with
            // the custom level's energy, which GetRequiredEnergy reads.
            InitCustomLevel();
            view.energyAmountText = localizationService.GetText("ui_energy_prefix", GetRequiredEnergy());
            view.energyAmount = GetRequiredEnergy();
            
            ILevel currentLevel = levelList.level;
            int starNum = user.GetStars(levelList.currentLevelIndex);
            
            view.SetStars(starNum);
            view.SetUseEnergy(settings.useEnergySystem);
            
            InitObjectiveList();
            
            custom_level = customLevelDic.GetItemByLevel(levelList.currentLevelIndex);  
            // Levels already passed (below maxLevelIndex) or already starred use the retry prepare
            // items, and first attempts use the normal set. custom_level is used without a null
            // check from here on.
            if(levelList.currentLevelIndex < user.maxLevelIndex || user.GetStars(levelList.currentLevelIndex) > 0)
            {
                prepareItem = custom_level.prepareItemRetry;
            }
            else
            {
                prepareItem = custom_level.prepareItem;
            }
            best_char = user.avatarData.GetBestChar(custom_level.best_char);
            RefeshBuffItems(custom_level);
            RefeshRecommend (custom_level);

            LevelType.TypeID levelType = LevelType.GetLevelType(levelList.currentLevelIndex);
            // On a mini level with an active mini id, the fight avatar is forced to that mini
            // character. The stage number is the count of scores already recorded for it plus one,
            // so a mini with two scores shows stage 3.
            if(levelType == LevelType.TypeID.Mini)
            {
                //show mini level charact
                int miniID = user.miniLevelData.currentMiniID;
                if(miniID > 0)
                {
                    IMiniChar miniChar = miniChars.getMiniCharByID(miniID);
                    ICharacterInfo miniCharInfo = characterInfoList.GetCharacterByMiniID(miniID);
                    IThemeLevel miniTheme = themeList.getThemeByID(miniCharInfo.themeID);

                    user.avatarData.currentFightAvatarID = miniCharInfo.id;
                    RefreshAvatar(miniCharInfo.id);

                    int stageIndex = user.miniLevelData.GetLevelScoresByID(miniChar.id).Count + 1;
                    view.titleText = localizationService.GetText("minivictory_title",stageIndex.ToString());
                    // The localized name is written back onto the theme object and then used in
                    // the limit text.
                    miniTheme.themeName = localizationService.GetText (miniTheme.themeName_key);
                    view.talkText = localizationService.GetText ("minilevel_limit", miniTheme.themeName, miniChar.minichar_name);

                    RefreshLevelProgress();
                }

            } 
            else if (levelType == LevelType.TypeID.EventSpecial)
            {
                int charId = custom_level.best_char;
                // Uses custom_level.best_char directly and skips ids of zero or less and exact
                // multiples of CHARACTER_NUM_LIMIT.
                if (charId>0 && charId% CharacterConstants.CHARACTER_NUM_LIMIT != 0)
                {
                    ICharacterInfo miniCharInfo = characterInfoList.GetCharacterByID(charId);
                    IThemeLevel miniTheme = themeList.getThemeByID(miniCharInfo.themeID);

                    user.avatarData.currentFightAvatarID = miniCharInfo.id;
                    RefreshAvatar(miniCharInfo.id);
                }
            }
            
            
            // Runs again so the custom energy is applied to levelList.level before the view
            // refresh below.
            InitCustomLevel();
            
            view.RefreshView(levelList.currentLevelIndex);

            // Clears victory state, extra boosts and prestart items so the coming round does not
            // inherit counts from the previous one. Clear is called through the ICollection
            // interface of prestartItems.
            uiState.victoryView.Reset();

            roundStats.extraBoostBought = 0;
			((ICollection<KeyValuePair<string, int>>)roundStats.prestartItems).Clear();

            //levle trophy
            int level = this.levelList.currentLevelIndex + 1;
            // level is 1-based. Only these exact numbers unlock an achievement, and the unlock
            // call is made every time the screen opens for them.
            switch (level)
            {
                case 1:
                    achivementService.Unlock("ACHIEVEMENT_ID_LEVEL_1");
                    break;
                case 2:
                    achivementService.Unlock("ACHIEVEMENT_ID_LEVEL_2");
                    break;
                case 4:
                    achivementService.Unlock("ACHIEVEMENT_ID_LEVEL_4");
                    break;
                case 13:
                    achivementService.Unlock("ACHIEVEMENT_ID_LEVEL_13");
                    break;
                case 16:
                    achivementService.Unlock("ACHIEVEMENT_ID_LEVEL_16");
                    break;
                case 24:
                    achivementService.Unlock("ACHIEVEMENT_ID_LEVEL_24");
                    break;
            }
           

            // The ad button is offered only when ads are on and there are exactly three prepare
            // items. If the server is not yet synced, a date request is sent, but RefreshAdView
            // runs at once on the current serverDate and again from RespGetServerDate once the
            // sync succeeds.
            if(adConfigDic.IsAdOn() &&  prepareItem.Count == 3)
            {
                if(!pitayaService.isServerConect)
                {
                    pitayaService.getServerDate(RespGetServerDate);
                }
                RefreshAdView ();
            }
            else 
            {
                view.SetVedioAdActive(false, DateTime.Now, DateTime.Now);
            }
            
            // Treasure levels use the bonus condition key, and every other type falls back to
            // start_target.
            if (levelType == LevelType.TypeID.Level)
            {
                view.subTitle = localizationService.GetText("start_target");
            }
            else if (levelType == LevelType.TypeID.Treasure)
            {
                view.subTitle = localizationService.GetText("bonus_condition");
            }
            else
            {
                view.subTitle = localizationService.GetText("start_target");
            }

            // The difficulty flag is shown only for a levelDifficulty greater than zero.
            view.SetDifficultyFlags(custom_level.levelDifficulty > 0);
        }

        /// <summary>
        /// Escape is handled only when the screen stack string matches one of these two exact
        /// stacks. In any other stack, pressing Escape does nothing here.
        /// </summary>
        protected override void OnEsc()
        {
            //main menu and main city
            if (uiFlow.screenStack.Equals("WorldMap|BottomAppHUD|AppHUD|PreStart|ScoreRank") || 
                uiFlow.screenStack.Equals("EventWorldMap|BottomAppHUD|AppHUD|PreStart|ScoreRank"))
            {
                base.OnEsc();
                view.OnEsc();
            }
        }

		protected override void OnHide()
		{
            // The pending spend amounts are cleared before SyncCoinCurrency, so the shared
            // displayed totals go back to the real balances.
            view.castCurrency = 0;
            view.castCoin = 0;
            waitForBonus = false;
            SyncCoinCurrency();
			_onGameLoaded = null;
            // The Hide animation is triggered first, and the view's game object is switched off
            // 0.5 seconds later on the main thread, which leaves time for the animation to play.
            _managedView.TriggerAnimation("Hide", false, null);
            worldMapDragSignal.Dispatch();
            Loom.QueueOnMainThread(()=>{
                var currView = ((WireableView)_managedView.currentView);
                currView.gameObject.SetActive(false);
            }, 0.5f);
		}

        /// <summary>
        /// Shows the three-slot progress for the current mini character, worked out from how many
        /// of its levels have scores.
        /// </summary>
        private void RefreshLevelProgress()
        {
            List<int> scores = GetLevelScoreState(user.miniLevelData.GetLevelScoresByID(user.miniLevelData.currentMiniID));

            view.SetMiniLevelsProgress(scores);
        }

        /// <summary>
        /// Turns a score count into three slot states: 1 for done, 0 for the current slot and -1
        /// for slots not yet reached. For example, one score gives [1, 0, -1], none gives [0, -1,
        /// -1], and three or more give [1, 1, 1].
        /// </summary>
        private List<int> GetLevelScoreState(List<int> miniLevelScore)
        {
            List<int> ret = new List<int>();

            for (int i = 0; i < 3; i++)
            {
                int cur = -1;
                if(i < miniLevelScore.Count)
                {
                    cur = 1;
                }
                else if(i == miniLevelScore.Count)
                {
                    cur = 0;
                }
                else
                {
                    cur = -1;
                }
                ret.Add(cur);
            }

            return ret;
        }
        
        /// <summary>
        /// custom_level and prepareItem are set in RefreshView. avatarName is set in
        /// RefeshRecommend and reused by OnSwitcAvatar.
        /// </summary>
        private ICustomLevel custom_level = null;
        private List<Custem_Level_Item> prepareItem = null;
        private String avatarName = string.Empty;

        /// <summary>
        /// Switches the fight avatar to the recommended one and shows the recommended talk text. It
        /// then refreshes the avatar and the buff slots. It does nothing until RefreshView has set
        /// custom_level.
        /// </summary>
        public void OnSwitcAvatar()
        {
            if(custom_level == null)
                return;
            user.avatarData.currentFightAvatarID=best_char;
			view.talkText = string.Format(localizationService.GetText("start_talk_recom"),avatarName);
            RefreshAvatar(user.avatarData.currentFightAvatarID);
            RefeshBuffItems(custom_level);
        }

        /// <summary>
        /// If the requested avatar has no item list, falls back to the id returned by
        /// GetAvatarType, makes that the current fight avatar, and reloads the info and items for
        /// it.
        /// </summary>
        private void RefreshAvatar(int avatarID)
        {
            ICharacterInfo avatarInfo = characterInfoList.GetCharacterByID(avatarID);
            List<int> itemIDs = user.avatarData.GetItemIDOfAvatar(avatarID);
            if(itemIDs == null)
            {
                int currentID = user.avatarData.GetAvatarType(avatarID);
                user.avatarData.currentFightAvatarID = currentID;
                avatarInfo = characterInfoList.GetCharacterByID(currentID);
                itemIDs = user.avatarData.GetItemIDOfAvatar(currentID);
            }
            
            List<IAvatarItem> allAvatarItems = avatarItemDic.GetAvatarGotItems(itemIDs);
            int miniID = user.miniLevelData.GetMiniIDByAvatar(avatarInfo);
            IAvatarAnimation idleAnimation = avatarAnimations.GetAnimationOfType(avatarID, itemIDs, miniID, "idle");

            view.RefreshShowAvatar(avatarInfo, allAvatarItems, miniID, idleAnimation);
            // Broadcasts the current fight avatar id, which may be the fallback id rather than
            // avatarID.
            updateAvatarProfileSignal.Dispatch(user.avatarData.currentFightAvatarID);
        }

        /// <summary>
        /// Sets the tip sprite, avatar id, talk text and switch button text from the level's
        /// recommended character, then shows the avatar the player is currently using.
        /// </summary>
        private void RefeshRecommend(ICustomLevel custom_level)
        {
            if(custom_level == null)
                return;
            
            view.avatarSprite = custom_level.best_char + "_tip";

            // Integer division rounds the fight avatar id down to a multiple of 1000. For example,
            // 4012 becomes 4000, which is then compared with best_char to choose the recommended
            // or not-recommended text.
            int currentAvatar = user.avatarData.currentFightAvatarID / 1000 * 1000;
            ICharacterInfo avatarInfo = characterInfoList.GetCharacterByID(custom_level.best_char);

            view.avatarID = custom_level.best_char;
            if(best_char <= 0)
            {
                view.avatarID = 0;
            }
            RefreshAvatar(user.avatarData.currentFightAvatarID);

            avatarName = string.Empty;
            if(avatarInfo != null)
            {
                avatarName = avatarInfo.avatar_name;
            }
            if(currentAvatar == custom_level.best_char)
            {
                view.talkText = string.Format(localizationService.GetText("start_talk_recom"),avatarName);
            }
            else
            {
                view.talkText = string.Format(localizationService.GetText("start_talk_unrecom"),avatarName);
            }
             
            view.switchBtText = string.Format(localizationService.GetText("start_swithbutton"),avatarName);

            // With no recommendation, the talk text switches to a tutorial key built from the
            // level's 1-based number, and the avatar button is hidden.
            if(best_char <= 0)
            {
                view.talkText = localizationService.GetText("tutorial_start_" + (custom_level.level + 1));
                view.SetAvatatBtn(false);
            }
            else
            {
                view.SetAvatatBtn(true);
            }

            // Checked by exact level index and avatar family: this combination dispatches the
            // avatar tutorial.
            if(levelList.currentLevelIndex == 11 && currentAvatar != 4000)
            {
                commonTutorialSignal.Dispatch("avatar_tutorial");
            }
        }

        /// <summary>
        /// The dice buff is free only while freeLuckyBonus is active and the user has not yet had
        /// the first lucky bonus on the server's current day of year. All other cases, including
        /// the dice buff when the activity is off, are decided by FreeBuffActivity.
        /// </summary>
        bool IsFreeBuff(int item_id)
        {
            if (item_id == DICE_BUFF_ID)
            {
                if (activity.freeLuckyBonus)
                {
                    return user.IsFirstLuckyBonus(pitaya.serverDate.DayOfYear);
                }
            }

            return FreeBuffActivity.IsFreeBuff(item_id);
        }

        private void RefeshBuffItems(ICustomLevel custom_level)
        {
            List<Custem_Level_Item> buffItems = null;
            if(custom_level != null)
            {
                // buffItems refers to the same list object as prepareItem, so the flags, counts
                // and texts written in this loop change the items that AddBoostTracking and
                // StartLuckBonus read later.
                buffItems = prepareItem;
                
                for(int i=0;i<buffItems.Count;++i)
                {
                    Custem_Level_Item buffItem = buffItems[i];
                    buffItem.isFree = IsFreeBuff(buffItem.item_id);
                    int num = user.bagpack.GetBuffNumByID(buffItem.item_id);
                    // Slots with an item_id of zero or less keep their existing icon and
                    // description, but their isFree flag is still set above.
                    if(buffItem.item_id > 0)
                    {
                        IBuff curBuff = buffDic.getBuffById(buffItem.item_id);
                        buffItem.item_icon = curBuff.icon;
                        buffItem.num = num;
                        buffItem.item_desc = curBuff.buff_desc;
                    }
                }
            }
            // A partial set (one or two items) triggers the buy-item tutorial. A full set of three
            // below level index 30 triggers the lucky bonus tutorial.
            if(buffItems.Count < 3 && buffItems.Count > 0)
            {
                commonTutorialSignal.Dispatch("buy_item_tutorial");
            } else if(buffItems.Count == 3 && levelList.currentLevelIndex < 30)
            {
                commonTutorialSignal.Dispatch("luckybonus_tutorial");
            }

            view.itemdesc = localizationService.GetText("UI_prepare_pickitem");
            
            // Also passes whether the level has no stars yet, its 1-based number and the unlock
            // table, which the view uses to decide slot availability.
            view.SetSkillItem (buffItems, user.GetStars(levelList.currentLevelIndex) == 0 , levelList.currentLevelIndex + 1, settings.preItemUnlock);
            view.currency = user.currency;
            // The pending spend amounts are reset before syncing, so the displayed totals match
            // the real balances after each refresh.
            view.castCurrency = 0;
            view.coin = user.coin;
            view.castCoin = 0;
            SyncCoinCurrency();
        }

		/// <summary>
		/// The cost is 0 when the level number falls in a free-energy range; otherwise it is the
		/// level's energy. A replay (index below maxLevelIndex) is capped at replayRequiredEnergy.
		/// For example, energy 5 with a replay cost of 3 costs 3, and energy 2 still costs 2.
		/// </summary>
		private int GetRequiredEnergy()
		{
            int energy = GetFreeEneryStatus(levelList.level.levelNum)? 0 : levelList.level.energy;
            //retry the level you have played
            if(energy > 0 &&  levelList.currentLevelIndex < user.maxLevelIndex)
            {
                energy = Mathf.Min(levelList.level.energy,settings.replayRequiredEnergy);
            }
            return energy;
		}

        /// <summary>
        /// The ranges are inclusive at both ends: a pair (10, 20) frees levels 10 through 20. The
        /// first match stops the search.
        /// </summary>
        private bool GetFreeEneryStatus(int levelNum)
        {
            bool freeStatus = false;
            if(activity.freeEnergy)
            {
                foreach(KeyValuePair<int,int> pair in activity.freeEnergyLevelPairs)
                {
                    if(levelNum >= pair.Key && levelNum <= pair.Value)
                    {
                        freeStatus = true;
                        break;
                    }
                }
            }
            return freeStatus;
        }

		private void OnGameLoaded()
		{
			if(_onGameLoaded != null)
			{
				_onGameLoaded();
			}
		}
		
		/// <summary>
		/// progress and returnValue are read right after Dispatch, so the view gets whatever the
		/// signal handlers put into them during the call.
		/// </summary>
		private void InitObjectiveList()
		{
			List<ObjectiveProgress> progress = new List<ObjectiveProgress>();
			
			var returnValue = new ReturnValue<string>();
			levelToObjectives.Dispatch(levelList.level, progress, returnValue);
			
			view.progress = progress;
			view.objectivesDescriptionText = returnValue.value;
		}
		
		
		private void StartGame()
		{
			UnityLogHandler.Log("BeginLevel");
			audioService.Play(AudioId.NeutralButton, true);
			
			StartGameEnergySystem();

			int levelIndex = levelList.currentLevelIndex;
			// The funnel id is the index times 100 plus 99, so index 12 gives 1299 and 17 gives
			// 1799. The extra info uses the 1-based level number.
			if (levelIndex == 12 || levelIndex == 17) //the first and second time we show preitems -> track funnel
			{
				int funnelID = levelIndex * 100 + 99;
				string funnelExtrasInfo = "level " + (levelIndex+1) + " button pushed";
				trackFunnel.Dispatch(funnelID, funnelExtrasInfo);
			}
		}

        /// <summary>
        /// The data is cleared first so skills from the last round do not stack up. Every selected
        /// id, including the dice buff, is recorded in prestartItems with a value of 1. Only
        /// non-dice ids become passive skills and are tracked as bought.
        /// </summary>
        private void initPassiveSkillData()
        {
            passiveSkillData.Clear();

            List<int> trackingBoostID = new List<int>();

            List<int> selectedBuff = view.getSelectedBuff();
            for(int i =0;i < selectedBuff.Count ;i ++)
            {
                if(selectedBuff[i] != DICE_BUFF_ID)
                {        
                    trackingBoostID.Add(selectedBuff[i]);
                    passiveSkillData.passiveSkillID.Add(selectedBuff[i]);
                }      

                // The analytics call is wrapped so that an exception from it is logged and the
                // loop goes on to record the item.
                try
                {
                    if (selectedBuff[i] == 10003)
                    {
                        Dictionary<string, string> eventValue = new Dictionary<string, string>();
                        eventValue.Add("af_quantity", "800");
                        AppsFlyer.trackRichEvent("af_use_10003_passive_skill", eventValue);
                    }
                }
                catch (Exception )
                {
                    Debug.LogError("AppsFlyer:trackRichEvent Error");
                }

				roundStats.prestartItems[selectedBuff[i].ToString()] = 1;
            }
            // The lucky bonus item is added after the selected buffs. It is null when the bonus
            // step was skipped.
            if (luckBonus != null)
            {
                passiveSkillData.passiveSkillID.Add(luckBonus.item_id);        
            }
            
            passiveSkillData.bonusItem = luckBonus;
            
            AddBoostTracking(trackingBoostID);

        }

        /// <summary>
        /// For each tracked id, every prepare slot with the same item_id sends one buy tracking
        /// event and one item-used log. A cost type of 1 is reported as diamonds and any other
        /// value as coins.
        /// </summary>
        private void AddBoostTracking(List<int> trackingBoostID)
        {
            for(int i=0;i<trackingBoostID.Count;++i)
            {
                int buff_id = trackingBoostID[i];
                for(int j=0;j<prepareItem.Count;++j)
                {
                    Custem_Level_Item pItem = prepareItem[j];
                    if(buff_id == pItem.item_id)
                    {
                        IBuff buff = buffDic.getBuffById(buff_id);
                        TrackBoosts.TrackBoostData btd = new TrackBoosts.TrackBoostData()
                        {
                            action_made = "buy",
                            boost_name = (buff !=null)?buff.tracking_name:string.Empty,
                            price = pItem.item_cost,
                            currency_type = pItem.costtype == 1?"diamonds":"coins",
                        };
                        
                        trackBoostSignal.Dispatch(btd);

						Dictionary<string, string> itemUsed = new Dictionary<string, string>();
						itemUsed["type"] = buff.tracking_name;
						itemUsed["amount"] = "1";
						pitaya.pushLog(itemUsed);

                    }
                }
            }

            if(luckBonus != null)
            {
                bool haveselect = view.getSelectedBuff().Contains(DICE_BUFF_ID);
                // The third prepare slot is read as the dice slot. Gold selection is tracked as a
                // buy at that slot's cost in diamonds; otherwise the bonus is tracked as a free
                // use at price 0.
                Custem_Level_Item buyItem = prepareItem[2];
                TrackBoosts.TrackBoostData btd = new TrackBoosts.TrackBoostData()
                {
                    action_made = haveselect?"buy":"use",
                    boost_name = luckBonus.tracking_name,
                    price = haveselect? buyItem.item_cost : 0,
                    currency_type = haveselect?"diamonds":"free",
                };
                
                trackBoostSignal.Dispatch(btd);
            }
        }

        /// <summary>
        /// Returns null for an id of zero or less. Otherwise it builds a single-count item from the
        /// buff's id, name, description and icon.
        /// </summary>
        private Custem_Level_Item GetDiceItem(int item_id)
        {
            if(item_id <= 0)
            {
                return null;
            }

            Custem_Level_Item dice = new Custem_Level_Item();
            IBuff buff = buffDic.getBuffById(item_id);
            dice.item_id = buff.id;
            dice.item_desc = buff.buff_desc;
            dice.num = 1;
            dice.item_name = buff.buff_name;
            dice.item_icon = buff.icon;

            return dice;
        }

        /// <summary>
        /// Starts only with enough energy or infinite hearts. It records the ad use, stores the
        /// last played level in PlayerPrefs and reports a mission. Without enough energy it opens
        /// the energy screen with no completion handler, so the player has to press start again.
        /// </summary>
        private void StartGameEnergySystem()
        {
            int requiredEnergy = GetRequiredEnergy();
            if(user.energy >= requiredEnergy || user.HasInfiniteHeart())
            {
                SaveAdDateTime();
                PlayerPrefs.SetInt(PuzzleView.LASTPLAYLEVEL, levelList.currentLevelIndex);
                PlayerPrefs.Save();
                
                missionDone.Dispatch(new MissionVO(14, 0, 1, false));
                
                // With fewer than three prepare items there is no lucky bonus step: the bonus is
                // cleared and the level begins at once. Otherwise BeginLevel waits for the dice
                // result.
                if (prepareItem.Count < 3)
                {
                    luckBonus = null;
                    passiveSkillData.isGoldBonus=false;
                    BeginLevel();
                    return;
                }


                StartLuckBonus();
                
            }
            else 
            {
                buyEnergyEnvironment.completeHandler = null;
                managedViewEvent.Dispatch(UI_EVENT + "!GetEnergy");
            }
        }

        private void StartLuckBonus()
        {
            // The flag is set before dispatching, so a result delivered during the Dispatch call
            // itself is still accepted by OnStartDiceResult.
            waitForBonus = true;
            List<int> selectBuffIDs = view.getSelectedBuff();
            bool isGoldBonus = view.getSelectedBuff().Contains(DICE_BUFF_ID);
            getLuckyBonus.Dispatch(isGoldBonus,selectBuffIDs);
            passiveSkillData.isGoldBonus=isGoldBonus;
            Custem_Level_Item buyItem = prepareItem[2];

            // This counts as the first lucky bonus when the dice slot costs nothing and either
            // there is no unlock table or its third entry equals this level's 1-based number. For
            // example, an entry of 8 matches level index 7.
            passiveSkillData.firstLuckyBonus = buyItem.item_cost==0 && (settings.preItemUnlock ==null || settings.preItemUnlock[2] == levelList.currentLevelIndex +1);
            // The free daily use is marked as spent only for a gold bonus during the free
            // activity, when this is not the first bonus and the bonus did not come from the ad.
            if(activity.freeLuckyBonus && passiveSkillData.isGoldBonus && !passiveSkillData.firstLuckyBonus && !view.isAdOpen)
            {
                user.SetFirstLuckyBonus(pitaya.serverDate.DayOfYear);
            }
        }

        /// <summary>
        /// Checks energy again, because the player may have waited for the dice result. Energy is
        /// spent, the user is saved and the UI updated only when the check passes.
        /// </summary>
        private void BeginLevel()
        {
            int requiredEnergy = GetRequiredEnergy();
            if(user.energy >= requiredEnergy || user.HasInfiniteHeart())
            {
                if(user.energy == energy.maxEnergy)
                {
                    // The recharge timer starts only when energy is full, because spending from
                    // full begins a new countdown. For example, with 600 recharge seconds the next
                    // point is due now plus 600. The check below only moves nextEnergyAt later,
                    // never earlier.
                    int nextEnergyAt = Alsanor.ThreadSafe.Time.EpochTime() + (activity.energyRecharge? settings.energyRechargeTimeSecondsAct : settings.energyRechargeTimeSeconds);
                
                    // Set next recharge energy counter if not set
                    if(user.nextEnergyAt < nextEnergyAt)
                    {
                        user.nextEnergyAt = nextEnergyAt;
                    }
                }

                if(!user.HasInfiniteHeart())
                {
                    user.energy -= requiredEnergy;

                }

                if (LevelType.IsSerialLevel(levelList.currentLevelIndex))
                {
                    ModelInstance.Instance.uIState.serialLevel.SetSerialLevelData(levelList.currentLevelIndex,false);
                    ModelInstance.Instance.uIState.serialLevel.SaveToUser();
                }

                user.myPageData.AddPuzzleNum();
				saveUser.Dispatch(true);

                updateAppUI.Dispatch();
            }

            view.BeginLevel();
            playUIAnimationSignal.Dispatch(UIAnimationID.APP_FLY_HEART);
            missionDone.Dispatch(new MissionVO(12, 0, 1, false));//track heart down

            NGUITools.IsLoading = true;

            // Deferred by 2.3 seconds. The passive skills, coin and currency spend, and the
            // loading request all use the view's selection as it stands at that moment.
            Loom.QueueOnMainThread(() =>
            {
                initPassiveSkillData();

                if( view.castCoin != 0 || view.castCurrency != 0)
                {
  					pitaya.syncEcnomicLaw(user.ConsumeCoinAndCurrency(view.castCoin,view.castCurrency), GetTradeSource(), null);
                }
                managedViewEvent.Dispatch(UI_EVENT + "!LoadingGame");
            }, 2.3f);
        }

		/// <summary>
		/// Builds a source label from the level index and the selected ids. For example, index 5
		/// with selections 3 and 7 gives "PreLv5:3,7", and no selections gives "PreLv5:".
		/// </summary>
		private string GetTradeSource()
		{
			var boosts = view.getSelectedBuff();
	
			var sb = new StringBuilder("PreLv");
			sb.Append(levelList.currentLevelIndex);
			sb.Append(":");
			for(var i = 0; i < boosts.Count; ++i)
			{
				if(i > 0)
					sb.Append(",");
				sb.Append(boosts[i].ToString());
			}

			return sb.ToString();
		}

        

        /// <summary>
        /// With lives left the game starts at once. Otherwise the lives screen opens with a handler
        /// that starts the game after it completes.
        /// </summary>
        private void StartGameLifeSystem()
		{
            if(user.lives > 0)
			{
				managedViewEvent.Dispatch(UI_EVENT_START_GAME);
			} 
			else 
            {                
                buyLivesEnvironment.completeHandler = () => {
                    managedViewEvent.Dispatch(UI_EVENT_START_GAME);
                };
				
				managedViewEvent.Dispatch(UI_EVENT + "!AddLives");
			}
		}
		
        
        private void Cancel()
		{
            audioService.Play(AudioId.NeutralButton, true);			
            commonSignal.Dispatch("ResetLevelBt",true);

            // Each special level type sends its own cancel event, and every other type just closes
            // the screen.
            LevelType.TypeID levelType = LevelType.GetLevelType(levelList.currentLevelIndex);
            if(levelType == LevelType.TypeID.Mini)
            {
                managedViewEvent.Dispatch(_screenId + UI_EVENT + "!MiniCancel");
            }
            else if(levelType == LevelType.TypeID.EventSpecial)
            {
                managedViewEvent.Dispatch(_screenId + UI_EVENT + "!SpecialCancel");
            }
            else if(levelType == LevelType.TypeID.Serial)
            {
                managedViewEvent.Dispatch(_screenId + UI_EVENT + "!SerialLevelCancel");
            }
            else 
            {            
				managedViewEvent.Dispatch(_screenId + UI_EVENT + "!Close");
            } 
		}

        private void OpenAvatar()
        {
            // The level is bound to the avatar screen only for event levels while the activity
            // requires it. The recommendation and a reset cancel flag are always passed.
            if(LevelType.IsEventLevel(levelList.currentLevelIndex) && activity.levelBindToAvatar)
            {
                uiState.avatarState.currentLevelIndex = levelList.currentLevelIndex;
            }
            uiState.avatarState.recommandAvatarID = best_char;
            uiState.avatarState.isCancel = false;

            managedViewEvent.Dispatch(_screenId + UI_EVENT + "!ShowAvatar");
        }

        private void OnStartDiceResult(Custem_Level_Item result)
        {
            if(waitForBonus)
            {
                waitForBonus = false;
                luckBonus = result;
                BeginLevel();
            }
        }

        private void OnDice(int item_id)
        {
            // The item id is stored under a shared argument key so the dice screen can read which
            // item was tapped.
            commonArgs.AddArg("LastDiceItem",item_id);
			managedViewEvent.Dispatch(_screenId + UI_EVENT + "!ShowDice");
        }

        private void OnBuyCurrency()
        {
			// Sets the payment reason before the confirm dialog, then opens the currency purchase
			// only if the player confirms. The completion handler is an empty lambda.
			TrackPayment.currentReason = "lucky_bonus";
			
            commonConfirmContext.descLabel = localizationService.GetText("code_noenough_dia");
            commonConfirmContext.icon = "hud_d_icon";
            commonConfirmContext.num = 0;
            commonConfirmContext.state = 2;
			commonConfirmContext.callback = () => {
				buyCurrencyEnvironment.completeHandler = (bool success) => {};
				managedViewEvent.Dispatch(UI_EVENT + "!AddCurrency");
			};
			
            managedViewEvent.Dispatch(UI_EVENT + "!ShowCommonView");
        }

        private void OnBuyCoin()
        {
			// Works like OnBuyCurrency but for coins, with a null completion handler.
			TrackPayment.currentReason = "out_of_coins";
			
            commonConfirmContext.descLabel = localizationService.GetText("code_noenough_coin");
            commonConfirmContext.icon = "hud_c_icon";
            commonConfirmContext.num = 0;
            commonConfirmContext.state = 2;
			commonConfirmContext.callback = () => {
				buyCoinEnvironment.completeHandler = null;
				managedViewEvent.Dispatch(UI_EVENT + "!AddCoin");
			};
            managedViewEvent.Dispatch(UI_EVENT + "!ShowCommonView");
        }

        private void OnUpdateUI()
        {
            SyncCoinCurrency();
        }
        /// <summary>
        /// The displayed totals are the real balance combined with the view's pending cast amounts.
        /// They are written both to the user's show fields and to the view.
        /// </summary>
        private void SyncCoinCurrency()
        {
            user.showCurrency = user.currency + view.castCurrency;
            user.showCoin = user.coin + view.castCoin;
            view.currency = user.showCurrency;
            view.coin = user.showCoin;
        }

        /// <summary>
        /// Copies the custom level's energy onto the configured level when a custom entry exists.
        /// Otherwise the configured energy is left as it is.
        /// </summary>
        private void InitCustomLevel()
        {
            ICustomLevel level = customLevelDic.GetItemByLevel(levelList.currentLevelIndex);
            ILevel configLevel = levelList.level;
            if(level != null)
            {
                configLevel.energy = level.energy;
            }
        }

        private void OnUpdateFightAvatar(int fightAvatarID)
        {
            RefreshAvatar(fightAvatarID);
        }

        [Inject]
        public IRewardDic rewardDic{ get ; set ; }

        [Inject]
        public IRewardHelper rewardhelper{ get ; set ; }

        /// <summary>
        /// Accepts only status 200. content is in seconds: it is scaled to milliseconds for the
        /// conversion, and then the fixed hour offset is added. The real time at the sync is stored
        /// so that later code can add the seconds that have passed since. If parsing fails, the
        /// error is logged and isServerConect is left unchanged.
        /// </summary>
        private void RespGetServerDate(string json)
        {
            try
            {
                Alsanor.Foundation.Json.JSONNode root = Alsanor.Foundation.Json.JSON.Deserialize(json);
                int status = root.GetInt("status", 0);
                if(status == 200)
                {
                    long serverDate = root.GetLong("content", 0);  
                    pitayaService.serverDate = pitayaService.DateTimeFromUnixTimestampMillis(serverDate * 1000).AddHours(9);
                    pitayaService.gameTimeOfLastSynServer = Time.realtimeSinceStartup;
                    pitayaService.isServerConect = true;
                    RefreshAdView();
                }
            }
            catch (Exception e)
            {
                Log.Warning("Failed to parse getServerTime : " + json, e.Message);
            }
        }

        private void OnShowVedioAd()
        {


            IAdConfig adConfig = adConfigDic.GetAdConfig(4);

            commonConfirmContext.descLabel = localizationService.GetText("ad_luckybonus_desc");
            commonConfirmContext.icon = "item_bef_29";
            commonConfirmContext.num = 1;
            commonConfirmContext.btnLabel = localizationService.GetText("popupnotice_confirm");
            commonConfirmContext.state = 1;
            commonConfirmContext.showCloseBtn = true;

            // If no ad is ready, the callback returns without changing anything. Otherwise audio
            // is muted before playback, and OnVedioAdFinish or SaveAdDateTime restores it later.
            commonConfirmContext.callback = () => {
                if(AdService.Instance != null && AdService.Instance.IsAdReady())
                {
                    audioService.SetUserPreferences(false, false);

                    Loom.QueueOnMainThread(() =>
                                           {
                        AdService.Instance.PlayAd("PreStart");
                    }, 0.2f);
                    try
                    {
                        Dictionary<string, string> eventValue = new Dictionary<string, string>();
                        AppsFlyer.trackRichEvent("af_get_luck_bonus_by_watch_video_ad", eventValue);

                    }
                    catch (Exception)
                    {
                        Debug.LogError("AppsFlyer:trackRichEvent Error");
                    }
                }
                else
                {
                    return;
                }
                view.ConfirmShowVedioAd();
                view.isAdOpen = true;
                OnUpdateUI();
                // Estimates the current server time as the last synced serverDate plus the seconds
                // the game has run since that sync.
                DateTime localUtc = pitayaService.serverDate.AddSeconds(Time.realtimeSinceStartup - pitayaService.gameTimeOfLastSynServer);
                DateTime localUtcNext = localUtc.AddSeconds(adConfig.interval);
                tmplastVedioAdDateTime_4 = localUtc;
                // The use count is raised only locally, to decide the button state. The stored
                // count is raised later in SaveAdDateTime, and only if the dice buff is selected
                // when the game starts.
                int tmpTimes = user.lastVedioAdTimes_4;
                tmpTimes++;
                if(tmpTimes >= adConfig.times)
                {
                    view.SetVedioAdActive(false, localUtc, localUtc);
                }
                else
                {
                    view.SetVedioAdActive(true, localUtc, localUtcNext);
                }

            };
            
            commonConfirmContext.state = 1;
            managedViewEvent.Dispatch(UI_EVENT + "!ShowCommonView");

        }

        /// <summary>
        /// Saves the ad time and count only when an ad was confirmed and the dice buff is still
        /// selected. Audio preferences are restored in every case.
        /// </summary>
        private void SaveAdDateTime()
        {
            if(view.isAdOpen && view.getSelectedBuff().Contains(DICE_BUFF_ID))
            {
                user.lastVedioAdDateTime_4 = tmplastVedioAdDateTime_4.ToString();
                user.lastVedioAdTimes_4 += 1;
                saveUser.Dispatch(false);
            }
            OnVedioAdFinish();
        }

        private void OnVedioAdFinish()
        {
            audioService.SetUserPreferences(user.hasMusic, user.hasSound);
        }

        /// <summary>
        /// Compares the calendar day of the estimated server time with the last ad time. On the
        /// same day, reaching the count limit disables the button; otherwise the next time is the
        /// last ad plus the interval. For example, a last ad at 10:00 with a 300-second interval,
        /// checked at 10:02, is next available at 10:05.
        /// </summary>
        private void RefreshAdView()
        {
            DateTime serverDate = this.pitayaService.serverDate;
            DateTime localUtc = serverDate.AddSeconds(Time.realtimeSinceStartup - this.pitayaService.gameTimeOfLastSynServer);
            
            IAdConfig adConfig = adConfigDic.GetAdConfig(4);
            if(string.IsNullOrEmpty(user.lastVedioAdDateTime_4))
            {
                view.SetVedioAdActive(true, localUtc, localUtc);
                return;
            }
            // If parsing fails, this value stays two days before serverDate, which leads to the
            // branch that resets the count.
            DateTime lastAdDate = serverDate.AddDays(-2);
            try
            {
                lastAdDate = DateTime.Parse(user.lastVedioAdDateTime_4);
            }
            catch(Exception)
            {

            }

            if(localUtc.ToString("yyyyMMdd") == lastAdDate.ToString("yyyyMMdd"))
            {
                if(user.lastVedioAdTimes_4 >= adConfig.times)
                {
                    view.SetVedioAdActive(false, localUtc, localUtc);
                    return;
                }
                DateTime lastAdUtcNext = lastAdDate.AddSeconds(adConfig.interval);
                if(localUtc >= lastAdUtcNext)
                {
                    view.SetVedioAdActive(true, localUtc, localUtc);
                }
                else 
                {
                    view.SetVedioAdActive(true, localUtc, lastAdUtcNext);
                }

            }
            else if(localUtc < lastAdDate)
            {
                view.SetVedioAdActive(false, localUtc, localUtc);
            }
            else 
            {
                // On a new day the count goes back to zero, the save is dispatched 0.2 seconds
                // later on the main thread, and the button becomes available at once.
                user.lastVedioAdTimes_4 = 0;
                Loom.QueueOnMainThread(() =>
                                       {
                    saveUser.Dispatch(true);
                }, 0.2f);

                view.SetVedioAdActive(true, localUtc, localUtc);
            }

        }


    }
}
