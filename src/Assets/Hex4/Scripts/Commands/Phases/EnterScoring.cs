/*
 * Signal and command that enter the Scoring phase, with no other work.
 */
using strange.extensions.signal.impl;
using strange.extensions.command.impl;


namespace Alsanor.Hex4 {
    public class EnterScoringSignal : Signal {}
    
    public class EnterScoring : EnterPhase {
		public override void Execute() {
			Enter(PhaseType.Scoring);
		}
    }
}
