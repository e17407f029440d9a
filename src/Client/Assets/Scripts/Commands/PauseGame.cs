/*
 * Saves the current phase in round.pausedPhase and enters Pausing; a second pause is ignored, so
 * the saved phase is never overwritten with Pausing itself.
 */
using shaco;
using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
    public class PauseGame : Command
    {
        [Inject] public IGamePhases phases { get; set; }
        [Inject] public IRound round { get; set; }

        public override void Execute()
        {
            if (phases.currentType != PhaseType.Pausing)
            {
                round.pausedPhase = phases.currentType;
                phases.Enter(PhaseType.Pausing);
            }
        }
    }
}
