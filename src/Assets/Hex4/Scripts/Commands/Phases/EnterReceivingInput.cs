namespace Alsanor.Hex4 {
    public class EnterReceivingInput : EnterPhase {
		public override void Execute() {
            // Enter ReceivingInput Phase
			Enter(PhaseType.ReceivingInput);
		}
    }
}
