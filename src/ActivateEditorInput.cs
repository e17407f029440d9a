/*
 * While phases are in init, enters editor input when active and waiting-for-input otherwise; only
 * the editor case dispatches the game-started signal.
 */
using strange.extensions.command.impl;

namespace Alsanor.Hex4 {
	public class ActivateEditorInput : Command {
		[Inject]
		public bool active { get; set; }

		[Inject]
		public IGamePhases phases { get; set; }

		[Inject]
		public GameStartedSignal gameStarted { get; set; }

		public override void Execute() {
			if (phases.IsInit()) {
				PhaseType phase = active ? PhaseType.EditorInput : PhaseType.WaitingForInput;
				phases.Enter( phase );
				if( active ) {
					gameStarted.Dispatch(); 
				}
			}
		}
	}
}
