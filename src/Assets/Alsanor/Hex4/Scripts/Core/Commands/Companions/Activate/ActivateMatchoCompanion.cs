/*
 * Sets the companion Running with colorLimiterCompanionMovesActive moves left, marks it activated
 * and refreshes the game UI without touching the board. Unlike the color limiter, the setting is
 * used without subtracting one.
 */
using strange.extensions.injector.api;

namespace Alsanor.Hex4
{
    class ActivateMatchoCompanion : ActivateCompanion
    {
        [Inject] public ISettings settings { get; set; }
        [Inject] public UpdateGameUISignal updateGameUI { get; set; }

        public override void Execute()
        {
            companion.remainingMoves = settings.colorLimiterCompanionMovesActive;
            ActivatedCompanion();
            companion.state = CompanionState.Running;
            updateGameUI.Dispatch();
        }
    }
}
