/*
 * Advances the last hurrah by one step per execution, using lastHurrah.nextPhase as a small state
 * machine. The order is scoring, then fireworks, then cleanup, then the finished handler. Each
 * step sets the next phase before entering its own, so the following execution continues the
 * sequence.
 */
using Alsanor.Hex4;
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
    public class HandleLastHurrahPhaseSignal : Signal
    {
    }

    public class HandleLastHurrahPhase : HandleScreenFlow
    {
        [Inject] public ILastHurrah lastHurrah { get; set; }
        [Inject] public IScore score { get; set; }
        [Inject] public HandleLastHurrahFinishedSignal handleLastHurrahFinished { get; set; }
        [Inject] public UpdateGameUISignal udpateGameUI { get; set; }
        [Inject] public IBoard board { get; set; }
        [Inject] public ISettings settings { get; set; }
        [Inject] public AddScoreTextsSignal addScoreText { get; set; }
        [Inject] public TurnEndSignal turnEndSignal { get; set; }

        public override void Execute()
        {
            switch (lastHurrah.nextPhase) {
                case PhaseType.LastHurrahScoring:// after last hurrah item placing
                    //Scoring has a boss hit list which needs to be looped through multiple times
                    if (LastHurrahHelper.ActivateItems(board, settings)) {
                        phases.Enter(PhaseType.LastHurrahHandleItems);
                    }
                    else {
                        score.SetMultiplier(settings.lastHurrahScoreMultiplier);
                        lastHurrah.nextPhase = PhaseType.LastHurrahRenderFireworks;
                        phases.Enter(PhaseType.LastHurrahScoring);
                    }
                    break;

                case PhaseType.LastHurrahRenderFireworks:// after LastHurrahScoring
                    // The UI and the score texts are updated before the fireworks phase is entered
                    // and the turn ends.
                    udpateGameUI.Dispatch();
                    addScoreText.Dispatch();
                    lastHurrah.nextPhase = PhaseType.LastHurrahCleanUp;
                    phases.Enter(PhaseType.LastHurrahRenderFireworks);
                    turnEndSignal.Dispatch();
                    break;

                case PhaseType.LastHurrahCleanUp: // after LastHurrahRenderFireworks
                    Log.Info(" ____ LAST HURRAH SCORE: " + score.amount);
                    lastHurrah.nextPhase = PhaseType.None;
                    phases.Enter(PhaseType.LastHurrahCleanUp);
                    break;

                // None, or any other value, ends the last hurrah.
                default:
                    handleLastHurrahFinished.Dispatch();
                    break;
            }
        }
    }
}
