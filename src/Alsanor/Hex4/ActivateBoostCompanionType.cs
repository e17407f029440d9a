/*
 * Runs the shared boost start, then dispatches BoostMarkCompanionTargetsSignal with the active
 * boost's type.
 */
namespace Alsanor.Hex4
{
    public class ActivateBoostCompanionType : ActivateBoost
    {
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
