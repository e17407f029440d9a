/*
 * Signal and command that enter the CleaningUp phase, with no other work.
 */
using strange.extensions.signal.impl;


namespace Alsanor.Hex4 {
    public class EnterCleanUpSignal : Signal {}

    public class EnterCleaningUp : EnterPhase {
		public override void Execute() {
            // Enter CleaningUp Phase
			Enter(PhaseType.CleaningUp);
		}
    }
}
