/*
 * Drives the in-game HUD by forwarding gameplay signals to the view: moves left, score and
 * objectives, hint messages, fly-in move rewards, star animations and the last-hurrah state.
 * OnStartGame hands the view the level's star thresholds. The score and objective signals share
 * one routine that writes the remaining counts and shows the passive-skill-adjusted score, and
 * only the initial pass skips animation. Pause comes from the view button, or from Esc when the
 * HUD is the top screen, and TearDown removes every listener that WireUp adds.
 */
using Alsanor.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Alsanor.Hex4
{
    public class GameHUDMediator : ManagedMediator<IGameHUDView>
    {
        [Inject]
        public ISettings settings
        {
            get;
            set;
        }

        [Inject]
        public PauseGameSignal pauseGame
        {
            get;
            set;
        }

        [Inject]
        public ILevelList levelList
        {
            get;
            set;
        }

        [Inject]
        public MovesUpdatedSignal movesUpdated
        {
            get;
            set;
        }

        [Inject]
        public AddMovesFlyUISignal addMovesFlyUI
        {
            get;
            set;
        }


        [Inject]
        public ScoreAndObjectivesUpdatedSignal scoreAndObjectivesUpdated
        {
            get;
            set;
        }

        [Inject]
        public InitScoreAndObjectivesSignal initScoreAndObjectives
        {
            get;
            set;
        }

        [Inject]
        public StartGameSignal startGameSignal
        {
            get;
            set;
        }

        [Inject]
        public ShowHintMessageSignal showHintMessageSignal
        {
            get;
            set;
        }

        [Inject]
        public IPassiveSkillDataPerRound passiveSkillData
        {
            get;
            set;
        }

        [Inject]
        public PlayOutMovesSignal playMovesAnimation
        {
            get;
            set;
        }

        [Inject]
        public PlayUIAnimationSignal playUIAnimationSignal
        {
            get;
            set;
        }

        [Inject]
        public StartLastHurrahSignal startLastHurrah
        {
            get;
            set;
        }

        [Inject]
        public TurnEndSignal turnEndSignal
        {
            get;
            set;
        }
        [Inject]
        public HideHitMessageSignal hideHitMessagSignal
        {
            get;
            set;
        }

        protected override void WireUp()
        {
            movesUpdated.AddListener(OnMovesUpdated);
            scoreAndObjectivesUpdated.AddListener(OnScoreAndObjectivesUpdated);
            initScoreAndObjectives.AddListener(OnInitScoreAndObjectives);
            startGameSignal.AddListener(OnStartGame);
            showHintMessageSignal.AddListener(OnShowHintMessage);
            playMovesAnimation.AddListener(OnPlayOutMoveAnimation);
            view.onPause += OnPause;
            view.onNewStarActivate += OnNewStarActivate;
            startLastHurrah.AddListener(OnStartLastHurrah);
            turnEndSignal.AddListener(RefreshStars);
            hideHitMessagSignal.AddListener(OnHideHintMessage);
            addMovesFlyUI.AddListener(OnAddMovesFlyUI);
            base.WireUp();
        }

        protected override void TearDown()
        {
            movesUpdated.RemoveListener(OnMovesUpdated);
            scoreAndObjectivesUpdated.RemoveListener(OnScoreAndObjectivesUpdated);
            initScoreAndObjectives.RemoveListener(OnInitScoreAndObjectives);
            startGameSignal.RemoveListener(OnStartGame);
            showHintMessageSignal.RemoveListener(OnShowHintMessage);
            playMovesAnimation.RemoveListener(OnPlayOutMoveAnimation);
            startLastHurrah.RemoveListener(OnStartLastHurrah);
            hideHitMessagSignal.RemoveListener(OnHideHintMessage);
            turnEndSignal.RemoveListener(RefreshStars);
            addMovesFlyUI.RemoveListener(OnAddMovesFlyUI);
            view.onPause -= OnPause;
            view.onNewStarActivate -= OnNewStarActivate;
            base.TearDown();
        }

        private void OnAddMovesFlyUI(Vector3 pos,int moves,IRound round, UpdateGameUISignal updateGameUI)
        {
            view.AddMovesFlyUI(pos, moves, round,  updateGameUI);
        }

        private void OnHideHintMessage()
        {
            view.HideHitMessage();
        }

        protected override void OnHide()
        {
            view.Remove();
        }

        protected override void OnEsc()
        {
            base.OnEsc();
            // Esc pauses only when the screen stack is exactly "Game|GameHUD", so with any other
            // screen on top Esc does only the base handling.
            if (uiFlow.screenStack.Equals("Game|GameHUD"))
            {
                OnPause();
            }
        }

        private void OnShowHintMessage(string text, HintMessageType type)
        {
            view.ShowHintMessage(text, type);
        }

        public override void RefreshView()
        {
            view.movesText = localizationService.GetText("ui_gamehud_move");
            view.movesText_s = localizationService.GetText("ui_gamehud_move_s");
            // set bonus item
            if (passiveSkillData.bonusItem!=null)
            {
                view.SetBonusItem(passiveSkillData.bonusItem.item_icon, passiveSkillData.bonusItem.item_name,passiveSkillData.bonusItem.rare);
            }
            else
            {
                view.SetBonusItem(string.Empty, string.Empty,0);
            }
            // Refresh all properties.
            view.Refresh();
        }

        private void OnStartGame()
        {
            string thousands_separator = localizationService.GetText("thousands_separator");
            ILevel currentLevel = levelList.level;
            // Falls back to 1000/2000/3000 when the level has no thresholds or fewer than three of
            // them.
            IList<int> thresholds = currentLevel.starThresholds != null && currentLevel.starThresholds.Count >= 3
                ? currentLevel.starThresholds
                : new []{ 1000, 2000, 3000 };
            view.Init(thresholds, thousands_separator);
        }

        private void OnPause()
        {
            audioService.Play(AudioId.NeutralButton);
            pauseGame.Dispatch();
            managedViewEvent.Dispatch(_screenId + "!Pause");
        }

        private void OnNewStarActivate(int starNum)
        {
            // The star number is cast straight to UIAnimationID, so the enum values must line up
            // with star numbers.
            UIAnimationID animaName = (UIAnimationID)starNum;
            playUIAnimationSignal.Dispatch(animaName);
        }

        private void OnMovesUpdated(int movesLeft)
        {
            // Example with movesLeftWarning 5: 5 moves shows attention, 6 does not, and -1 shows
            // "-" with no attention, because a negative count is never flagged.
            string movesText = movesLeft >= 0 ? movesLeft.ToString() : "-";
            bool attention = movesLeft <= settings.movesLeftWarning && movesLeft >= 0;
            view.RefreshMoves(movesText, attention, movesLeft);
        }

        private void OnScoreAndObjectivesUpdated(IList<ObjectiveProgress> progress, float completionPercentage, IScore score)
        {
            ScoreAndObjectivesUpdated(progress, score);
        }

        private void OnInitScoreAndObjectives(IList<ObjectiveProgress> progress, float completionPercentage, IScore score)
        {
            // The initial pass uses the same formatting as later updates, but without animation.
            ScoreAndObjectivesUpdated(progress, score, false);
        }

        private void ScoreAndObjectivesUpdated(IList<ObjectiveProgress> progress, IScore score, bool animated = true)
        {
            foreach (var p in progress)
            {
                // Only the remaining count is shown. For example, target 10 and collected 12 gives
                // an empty text, as does exactly 10.
                var diff = p.target - p.collected;
                p.displayText = diff > 0 ? diff.ToString() : string.Empty;
            }

            view.progress = progress;
            
            // The HUD shows the score after passive skills, not the raw amount. The check below
            // logs when the adjusted score is more than 10 times the raw one, for example 1100
            // against 100.
            int rtScore = passiveSkillData.GetRTScore(score.amount);
            view.RefreshScoreAndObjectives(rtScore, animated);
            //多複製 10倍, 打錯log
            if (rtScore > 0 && score.amount > 0 && (rtScore / score.amount) > 10)
            {
                Debug.LogError("PassSkillData.GetRTScore Error");
            }
        }

        private void RefreshStars()
        {
            view.RefreshStars();
        }

        public void OnPlayOutMoveAnimation(int leftMoves)
        {
            view.PlayOutMoveAniamtion(leftMoves);
            // The countdown sound is queued with a 0.15 delay argument, so it follows the start of
            // the out-of-moves animation.
            Loom.QueueOnMainThread(() =>
            {
                audioService.Play(AudioId.Countdown);
            }, 0.15f);
        }

        private void OnStartLastHurrah()
        {
            // When the last hurrah starts, the pause control is hidden.
            view.HidePause();
        }
    }
}
