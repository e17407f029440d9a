namespace Alsanor.Hex4 {
    public class EnterReceivingInput : EnterPhase {
        [Inject]
        public UpdateGameUISignal updateGameUI { get; set; }

		/// <summary>
		/// The phase is entered before the dispatch, so listeners run after the switch.
		/// </summary>
		public override void Execute() {
            // Enter ReceivingInput Phase
			Enter(PhaseType.ReceivingInput);
            // the companion's button shows once input is taken again (CompanionMediator.ShowButton)
            updateGameUI.Dispatch ();
		}
    }
}
