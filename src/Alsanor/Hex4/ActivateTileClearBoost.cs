/*
 * Starts the tile-clear boost: after the shared boost start, it dispatches
 * BoostMarkCompanionTargetsSignal with the boost's type.
 */
namespace Alsanor.Hex4
{
    public class ActivateTileClearBoost : ActivateBoost
    {
        [Inject]
        public IBoard board {
            get;
            set;
        }

        [Inject]
        public BoostMarkCompanionTargetsSignal boostMmarkCompanionTargets {
            get;
            set;
        }

        public override void Execute() {
            base.Execute();

            boostMmarkCompanionTargets.Dispatch(boost.type);
        }
    }
}
