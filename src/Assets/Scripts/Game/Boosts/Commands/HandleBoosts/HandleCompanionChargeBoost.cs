/*
 * Companion-charge boost handler that rejects every cell, so taps never add input or change the
 * selection.
 */
namespace Alsanor.Hex4
{
    public class HandleCompanionChargeBoost : HandleBoost
    {
        [Inject]
        public ICompanion companion { get; set; }

        [Inject]
        public EnterReceivingInputSignal enterReceivingInput { get; set; }

        protected override bool IsSelectable(int index)
        {
            return false;
        }
    }
}
