/*
 * Fills the companion's charge when ShouldCharge allows it, charging by the full requiredCharge
 * and setting the state to Ready; otherwise nothing changes.
 */
namespace Alsanor.Hex4
{
    public class BoostActivateCompanionCharge : strange.extensions.command.impl.Command
    {
        [Inject]
        public ICompanion companion {
            get;
            set;
        }

        [Inject]
        public EnterReceivingInputSignal enterReceivingInput {
            get;
            set;
        }

        public override void Execute() {

            if (companion.ShouldCharge()) {
                companion.Charge(companion.requiredCharge);
                companion.state = CompanionState.Ready;
            }
        }
    }
}
