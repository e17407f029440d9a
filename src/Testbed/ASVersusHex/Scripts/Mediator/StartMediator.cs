/*
 * Runs the loading screen before a level. RefreshView caps the frame rate at 60 and starts the
 * animation. On fade-in, resources are cleared, !BeginLevel is dispatched, and InitGame runs after
 * settings.loadingDuration. StartGame crossfades the music and arms the one-shot _onGameLoaded
 * callback. That callback fires at once if game.loaded is already true, or later on
 * GameLoadedSignal, dispatching !Start and clearing itself. Under the life system it is armed only
 * when lives are above zero, so with no lives !Start is not dispatched.
 */
using System;
using Pitaya.Services;
using shaco;
using strange.extensions.signal.impl;
using UnityEngine;

using Debug = UnityEngine.Debug;
namespace Alsanor.Hex4
{
    public class StartMediator : ManagedMediator<IStartView>
    {
        private const string UI_EVENT_START_GAME = "!Start";

        /// <summary>
        /// One-shot: each armed delegate nulls this field after dispatching !Start, so a repeated
        /// GameLoaded signal does nothing.
        /// </summary>
        private Action _onGameLoaded;
        private bool isShowDiceResult;

        [Inject]
        public IUser user { get; set; }

        [Inject]
        public ILevelList levelList { get; set; }

        [Inject]
        public GameLoadedSignal gameLoaded { get; set; }

        [Inject]
        public LevelToObjectivesSignal levelToObjectives { get; set; }

        [Inject]
        public ISettings settings { get; set; }

        [Inject]
        public IRoundStats roundStats { get; set; }
        
        [Inject]
        public IGame game { get; set; }

        [Inject]
        public ICharacterInfoList avatarInfoList { get; set; }

        [Inject]
        public ISkillDic skillDic { get; set; }

        [Inject]
        public IAvatarItemDic itemDic { get; set; }
        
        [Inject]
        public ICustomLevelDic customLevelDic { get; set; }
        
        [Inject]
        public IPassiveSkillDataPerRound passiveSkillData { get; set; }

        [Inject]
        public IBuffDic buffDic { get; set; }

        [Inject]
        public IEnergy energy { get; set; }

        [Inject]
        public SaveUserSignal saveUser { get; set; }

        [Inject]
        public IPitayaService pitaya { get; set; }

        [Inject]
        public IActivityConfig activity { get; set; }

        [Inject]
        public UpdateAppUISignal updateAppUISignal { get; set; }
        protected override void WireUp()
        {
            gameLoaded.AddListener(OnGameLoaded);
            view.onFadeInDone += OnFadeInDone;
            view.onFadeOutDone += OnFadeOutDone;
        }

        protected override void TearDown()
        {
            gameLoaded.RemoveListener(OnGameLoaded);
            view.onFadeInDone -= OnFadeInDone;
            view.onFadeOutDone -= OnFadeOutDone;
        }

        public override void RefreshView()
        {
            Application.targetFrameRate = 60;
            view.StartAnim(user.maxLevelIndex); 
        }

        #region Events Handles
        private void OnFadeInDone()
        {
            ResourcesReloadManager.ClearAll();
            managedViewEvent.Dispatch("!BeginLevel");
            Loom.QueueOnMainThread(InitGame, settings.loadingDuration);
        }

        private void OnFadeOutDone()
        {
            base.OnHide();
            // 启动游戏时，点击界面会崩溃。
            Loom.QueueOnMainThread(() => {
                NGUITools.IsLoading = false;
            }, 8f);
        }
        #endregion

        private void InitGame()
        {
            _onGameLoaded = null;

            var currentLevel = levelList.level;
            var stars = user.GetStars(levelList.currentLevelIndex);

            this.StartGame();

        }

        /// <summary>
        /// Replaying a level below maxLevelIndex costs the smaller of the level's energy and
        /// replayRequiredEnergy, for example 5 and 3 gives 3. A cost of 0 or less is returned
        /// unchanged.
        /// </summary>
        private int GetRequiredEnergy()
        {
            int value = levelList.level.energy;

            if (value > 0 && levelList.currentLevelIndex < user.maxLevelIndex)
            {
                value = Mathf.Min(levelList.level.energy, settings.replayRequiredEnergy);
            }

            return value;
        }

        protected override void OnHide()
        {
            //destroy resources
            _onGameLoaded = null;
            view.OnDelete();
        }

        private void OnGameLoaded()
        {
            if (_onGameLoaded != null)
            {
                _onGameLoaded();
            }
        }

        private void StartGame()
        {
            if (ModelInstance.Instance.levelListService.isInEventMap) {
                // In the event map the third crossfade argument follows eventReplaceMusic;
                // elsewhere it is always false.
                audioService.Crossfade (MusicStreamId.WorldMap, MusicStreamId.Game, activity.eventReplaceMusic);
            } else {
                audioService.Crossfade (MusicStreamId.WorldMap, MusicStreamId.Game, false);
            }

            if (settings.useEnergySystem)
            {
                StartGameEnergySystem();
            }
            else
            {
                StartGameLifeSystem();
            }

            // Covers the case where loading finished before the callback was armed, when no
            // GameLoaded signal will come to trigger it.
            if (game.loaded)
            {
                OnGameLoaded();
            }
        }

        private void StartGameEnergySystem()
        {
            _onGameLoaded = delegate()
            {
                managedViewEvent.Dispatch(UI_EVENT_START_GAME);
                _onGameLoaded = null;
            };
        }

        private void StartGameLifeSystem()
        {
            // With no lives the callback stays null, so OnGameLoaded does nothing and the level
            // does not start.
            if (user.lives > 0)
            {
                _onGameLoaded = delegate()
                {
                    managedViewEvent.Dispatch(UI_EVENT_START_GAME);
                    _onGameLoaded = null;
                };
            }
        }

        private void Cancel()
        {
        }
    }
}
