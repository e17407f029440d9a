using strange.extensions.command.impl;

namespace Alsanor.Hex4 {

	/// <summary>
	/// A drag is handled as a tap on its target index only.
	/// </summary>
	public class HandleEditorDragInput : Command { 

		[Inject]
		public PairData pair { get; set; }

		[Inject]
		public HandleTapInputSignal handleTap { get; set; }

		public override void Execute() {
			// just dispatch the same logic we expect for tapping
			handleTap.Dispatch( pair.targetIndex );
		}

	}

}
