/*
 * Signal and command that enter the RenderRefilling phase, with no other work.
 */
using strange.extensions.signal.impl;
using Alsanor.Utils;


namespace Alsanor.Hex4 {
    public class EnterRenderRefillingSignal : Signal {}

    public class EnterRenderRefilling : EnterPhase {
		public override void Execute() {
            // Enter Render Phase
			Enter(PhaseType.RenderRefilling);
		}
    }
}
