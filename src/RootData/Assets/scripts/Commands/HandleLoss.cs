/*
 * Ends a lost round. It copies objective colour counts into the victory view, logs the reason,
 * takes a life unless the energy system is on, picks a screen transition for the reason, and
 * enters the Losing phase through HandleScreenFlow. A NoMovePossible loss also sends
 * HandleMatchEndSignal with Lost before the phase switch. The bless-of-god-corner charge is
 * updated last.
 */
using strange.extensions.command.impl;
using shaco;
using Alsanor.ThreadSafe; 

namespace Alsanor.Hex4
{
    public class HandleLoss : HandleScreenFlow
    {
        [Inject] public LossReasonId lossReason { get; set; }
        [Inject] public ILevel level { get; set; }
        [Inject] public SubtractLifeSignal substractLife { get; set; }
        [Inject] public HandleMatchEndSignal handleMatchEnd { get; set; }
        [Inject] public ISettings settings { get; set; }
        [Inject] public IObjectives objectives {get;set;}
        [Inject] public IUIState uiState {get;set;}
        [Inject] public ICustomLevelDic customLevels {get;set;}

        public override void Execute()
        {
            foreach(var src in objectives.colors.Keys)
            {
                uiState.victoryView.AddColorCount(src,objectives.colors[src]);
            }

            //objective(s) unaccomplished
            Log.Info("LOST ROUND " + lossReason + " [" + level.name + "]");

            if (!settings.useEnergySystem)
            {
                substractLife.Dispatch(Time.EpochTime());
            }

            {
                var screenId = GetScreenId(lossReason);

                if (lossReason == LossReasonId.NoMovePossible)
                {
                    handleMatchEnd.Dispatch(RoundStats.Result.Lost);
                }

                SwitchToPhase(PhaseType.Losing, GAME_SCREEN_ID, screenId);

                ChargeBlessOfGodCornerBonus();
            }
        }

        /// <summary>
        /// OutOfMoves shows "Lost", or "Quit" on event special levels; ClimberReachedTop shows
        /// "LostClimber"; every other reason, NoMovePossible included, shows "Quit". For example,
        /// OutOfMoves on a normal level yields the event "Game!Lost".
        /// </summary>
        string GetScreenId(LossReasonId lossReason)
        {
            switch (lossReason)
            {
                case LossReasonId.OutOfMoves:
                    if (LevelType.IsEventSpecialLevel(level.levelNum))
                    {
                        return "Quit";
                    }
                    return "Lost";

                case LossReasonId.ClimberReachedTop:
                    return "LostClimber";

                default:
                    return "Quit";
            }
        }

        /// <summary>
        /// Acts only on levels whose custom config sets isBlessOfGodCorner. The first loss on such
        /// a level only adds a fresh charge entry; each later loss raises its progress by one, but
        /// only while cdRecover is 0.
        /// </summary>
        private void ChargeBlessOfGodCornerBonus()
        {
            var crtLevelId = ModelInstance.Instance.levelListService.currentLevelIndex;
            var dic = ModelInstance.Instance.user.blessOfGodCornerProgress;
            var customLevelConfig = customLevels.GetItemByLevel(crtLevelId);
            if (!customLevelConfig.isBlessOfGodCorner)
                return;

            if (!dic.ContainsKey(crtLevelId))
            {
                dic.Add(crtLevelId, new DiceBuffDic.BlessOfGodCornerCharge());
            }
            else
            {
                var blessOfGodCornerCharge = dic[crtLevelId];
                if (blessOfGodCornerCharge.cdRecover == 0)
                {
                    blessOfGodCornerCharge.progress++;
                    Log.Info("God of corner: current charge progress=" + blessOfGodCornerCharge.progress);
                }
            }
        }

    }
}
