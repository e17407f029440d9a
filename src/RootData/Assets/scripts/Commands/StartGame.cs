/*
 * Starts a round. It resets the treasure box count, stamps and saves the user's last match time,
 * sends tracking, hands objective progress to the UI and enters input. It then applies passive
 * skills and the boss start update, plays the stage animation, sends InitInputSignal and refreshes
 * the UI. The tutorial advance is deferred: the command retains itself, and StartTutorial releases
 * it after the delay.
 */
using strange.extensions.command.impl;
using System.Collections.Generic;
using Alsanor.ThreadSafe;

namespace Alsanor.Hex4
{
    public class StartGame : Command
    {
        [Inject] public InitInputSignal initInput { get; set; }
        [Inject] public TrackSignal track { get; set; }
        [Inject] public ILevelList levelList { get; set; }
        [Inject] public TrackFunnelSignal trackFunnel { get; set; }
        [Inject] public IUser user { get; set; }
        [Inject] public SaveUserSignal saveUser { get; set; }
        [Inject] public EnterReceivingInputSignal enterReceivingInput { get; set; }
        [Inject] public GameStartedSignal gameStarted {get;set;}

        [Inject] public AdvanceTutorialSignal advanceTutorial { get; set; }

        [Inject] public PassiveSkillModifyItemSignal passiveSkillModifyItem {get;set;}
        [Inject] public IPassiveSkillDataPerRound passiveSkillDataPerRound {get;set;}
        [Inject] public IBoard board { get; set; }
        [Inject] public IBoss boss {get;set;}
        [Inject] public IObjectives objectives {get;set;}

        [Inject] public UpdateGameUISignal updateGameUI {get;set;}
        [Inject] public PlayUIAnimationSignal playUIAnimationSignal {get;set;}
        [Inject] public InitUIAniScoreAndObjectivesSignal initUIAniScoreAndObjectives { get; set; }
        [Inject] public InitCompanionFlyHead initCompanionFlyHead {get;set;}
        [Inject] public IRound round { get; set; }
        [Inject] public IScore score { get; set; }
        [Inject] public ILevel levelConfig { get; set; }
        [Inject] public IColors colors { get; set; }

        public override void Execute()
        {  
            levelList.initTreasureBoxCount = 0;
            // Retain keeps the command alive after Execute returns; it stays retained until
            // StartTutorial calls Release.
            Retain();
            // Queued on the main thread with a delay of 3.4.
            Loom.QueueOnMainThread(StartTutorial,3.4f);
            user.lastMatchAt = Time.EpochTime();
            saveUser.Dispatch(false);

            TrackStartOfRound();

            InitUIAnimationObjective();
            //this will switch phases to waiting for input.
            enterReceivingInput.Dispatch();

            gameStarted.Dispatch();

            // Passive skills modify items before the boss start update reads the board, boss and
            // objectives.
            passiveSkillModifyItem.Dispatch();
            passiveSkillDataPerRound.UpdateBossAtStart(board,boss,objectives);

            playUIAnimationSignal.Dispatch(UIAnimationID.STAGE_FLY_ITEM);
            // If the round is still Idle, InitInput switches it to Running instead of advancing
            // the tutorial, which leaves the tutorial advance to StartTutorial.
            initInput.Dispatch();

            updateGameUI.Dispatch();
        }

        private void InitUIAnimationObjective()
        {
            var progress = CalcProgressInfo();
            float progressTotal = round.progress;

            initUIAniScoreAndObjectives.Dispatch(progress,progressTotal,score);

            initCompanionFlyHead.Dispatch(0);
        }

        /// <summary>
        /// Builds objective progress, and only the first matching rule applies. A positive score
        /// target yields one score entry; otherwise movesOver yields one moves entry with its label
        /// hidden; otherwise there is one entry per type condition and one per colour condition. A
        /// type target adds the round's extra amount, so a base of 30 plus extra 5 gives 35. If no
        /// rule matches, the list is empty.
        /// </summary>
        private IList<ObjectiveProgress> CalcProgressInfo()
        {
            var list = new List<ObjectiveProgress>();
            if (levelConfig.minScoreWinningCondition > 0)
            {
                var progress = new ObjectiveProgress(score.amount, levelConfig.minScoreWinningCondition);
                progress.objectives.Add("score");
                list.Add(progress);
            }
            else if (levelConfig.movesOver )
            {
                var progress = new ObjectiveProgress(round.moves, levelConfig.maxMoves);
                progress.objectives.Add("movesOver");
                progress.isHideLabel = true;
                list.Add(progress);
            }
            else if (levelConfig.typeWinningConditions.Count > 0 || levelConfig.colorWinningConditions.Count > 0)
            {

                foreach (var item in levelConfig.typeWinningConditions)
                {
                    var cur = objectives.GetTypeCount(item.Key);
                    var amount = item.Value + round.GetExtraWinningCondition(item.Key);

                    var progress = new ObjectiveProgress(cur, amount, item.Key);
                    list.Add(progress);
                }

                foreach (var item in levelConfig.colorWinningConditions)
                {
                    var cur = objectives.GetColorCount(item.colors);
                    var amount = item.amount;

                    var progress = new ObjectiveProgress(cur, amount, item.colors, colors);
                    list.Add(progress);
                }
            }

            return list;
        }

        /// <summary>
        /// Runs once from the queued call: it advances the tutorial, then releases the retained
        /// command.
        /// </summary>
        private void StartTutorial()
        {
            advanceTutorial.Dispatch();
            Release();
        }

        /// <summary>
        /// Every round sends StartOfRound. Funnel events go out only for a currentLevelIndex up to
        /// 36, with the index turned into a 1-based level number: index 4 gives puid 500 and "start
        /// of level 5".
        /// </summary>
        private void TrackStartOfRound()
        {
            track.Dispatch(TrackingCallId.StartOfRound);

            const int FIRST_36_LEVELS = 36;
            if (levelList.currentLevelIndex <= FIRST_36_LEVELS)
            {
                int currentLevelNum = levelList.currentLevelIndex + 1;
                int puid = currentLevelNum * 100;
                var name = "start of level " + currentLevelNum;
                trackFunnel.Dispatch(puid, name);
            }
        }
    }
}
