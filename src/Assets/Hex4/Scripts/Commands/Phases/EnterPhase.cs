/*
 * Base of phase commands: subclasses such as EnterSwitcherSystem call Enter to hand control to the
 * next phase.
 */
using strange.extensions.command.impl;

namespace Alsanor.Hex4 {
    public abstract class EnterPhase : Command {
        [Inject]
        public IGamePhases gamePhases { get; set; }

        protected void Enter(PhaseType type) {
            gamePhases.Enter(type);
        }
    }
}
