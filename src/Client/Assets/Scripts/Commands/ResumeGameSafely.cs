/*
 * Acts only when the current phase is Pausing: it re-enters the round.pausedPhase that PauseGame
 * saved and sends PostResumeGameSignal; in any other phase it does nothing.
 */
using shaco;
using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
    public class ResumeGameSafely : Command
    { 
        [Inject] public IRound round { get; set; }
        [Inject] public IGamePhases gamePhases { get; set; }
        [Inject] public PostResumeGameSignal postResumeGame { get; set; }


        public override void Execute()
        {
            if(gamePhases.currentType == PhaseType.Pausing)
            {
                gamePhases.Enter(round.pausedPhase);
                postResumeGame.Dispatch();
            }
        }

    }
}
