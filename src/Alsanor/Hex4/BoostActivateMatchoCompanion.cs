namespace Alsanor.Hex4
{
    // The matcho boost: the companion runs for its moves, as the matcho companion does.
    public class BoostActivateMatchoCompanion : BoostActivateCompanion
    {
        [Inject]
        public ISettings settings {
            get;
            set;
        }

        [Inject]
        public UpdateGameUISignal updateGameUI {
            get;
            set;
        }

        public override void Execute() {
            companion.remainingMoves = settings.colorLimiterCompanionMovesActive;
            ActivatedCompanion();
            companion.state = CompanionState.Running;
            updateGameUI.Dispatch();
        }
    }
}
