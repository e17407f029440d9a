/*
 * Starts the HandleItems phase. The score is reset and the reload system executed first, so both
 * happen before the phase is entered.
 */
namespace Alsanor.Hex4 {
    public class EnterHandleItems : EnterPhase {
        [Inject]
        public IScore score { get; set; }
        [Inject]
        public ReloadBeforeHandleItemSystem reloadBeforeHandleItem { get; set; }

        public override void Execute() {
            score.Reset();
            reloadBeforeHandleItem.Execute ();
            // Enter Handle Item Phase
			Enter(PhaseType.HandleItems);
        }
    }
}
