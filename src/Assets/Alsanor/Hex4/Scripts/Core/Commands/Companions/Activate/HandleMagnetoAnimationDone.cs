
/*
 * Dispatches combo find-and-dissolve with its flag set to true as the command for the end of the
 * Magneto animation.
 */
namespace Alsanor.Hex4
{
    public class HandleMagnetoAnimationDone : strange.extensions.command.impl.Command
    {
        [Inject]
        public FindAndDissolveCombosSignal findAndDissolveCombos { get; set; }

        public override void Execute()
        {
            findAndDissolveCombos.Dispatch (true);
        }
    }
}
