/*
 * Dispatches the game UI update signal and then the score-text signal, and only then enters the
 * RenderDissolving phase, so both fire before the phase switch.
 */
using strange.extensions.signal.impl;
using strange.extensions.command.impl;
using Entitas;

namespace Alsanor.Hex4 {
    public class EnterDissolving : EnterPhase {
        [Inject]
        public UpdateGameUISignal updateGameUI { get; set; }
        [Inject]
        public IRound round { get; set; }
        [Inject]
        public AddScoreTextsSignal addScoreText { get; set; }

        public override void Execute() {
            updateGameUI.Dispatch ();
            addScoreText.Dispatch ();
            // Enter Dissolving Phase
            Enter(PhaseType.RenderDissolving);
        }
    }
}
