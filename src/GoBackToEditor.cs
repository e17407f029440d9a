/*
 * Turns the editor back on, removes the running game, then sends managed views a restart-cleanup
 * event followed by a start-editor event, in that order.
 */
using strange.extensions.command.impl;


using UnityEngine;

namespace Alsanor.Hex4 {
	public class GoBackToEditor : Command { 

		[Inject]
		public ILevelEditor levelEditor { get; set; }

		[Inject]
		public RemoveGameSignal removeGame { get; set; }

		[Inject]
		public ManagedViewEventSignal managedViewEvent { get; set; }

		public override void Execute() {
			levelEditor.isActive = true;
			removeGame.Dispatch();
			managedViewEvent.Dispatch( "!RestartCleanup" );
			managedViewEvent.Dispatch( "!StartEditor" );
		}

	}

}
