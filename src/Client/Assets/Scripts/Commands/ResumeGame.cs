/*
 * Leaves pause by entering round.pausedPhase, or by re-entering ReceivingInput when that is the
 * current phase, then sends PostResumeGameSignal.
 */
using shaco;
using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
    public class ResumeGame : Command
    { 
        [Inject] public IRound round { get; set; }
        [Inject] public IGamePhases gamePhases { get; set; }
        [Inject] public PostResumeGameSignal postResumeGame { get; set; }


        public override void Execute()
        {
            var current = gamePhases.currentType.ToString();
            // A phase whose enum name contains "Last" is left as it is, and no post-resume signal
            // is sent.
            if (!current.Contains("Last"))
            {
                if (gamePhases.currentType == PhaseType.ReceivingInput)
                {
                    gamePhases.Enter(PhaseType.ReceivingInput);
                }
                else
                {
                    gamePhases.Enter(round.pausedPhase);
                }
                postResumeGame.Dispatch();
            }
        }

    }
}
