/*
 * Clears a boost's pending selection: it hides the boost bubble, un-highlights every selected
 * index and then resets the boost.
 */
using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
    public class ResetBoostSelection : Command
    {
        [Inject]
        public IBoost boost { get; set; }

        [Inject]
        public ShowBoostBubbleSignal showBoostBubble { get; set; }

        [Inject]
        public SetSelectionSignal setSelection { get; set; }

        public override void Execute()
        {
            showBoostBubble.Dispatch(false, BoostType.None, null);
            //Reset Input Selection for current Selection
            var selectedIndices = boost.selectedIndices;
            // The enumerator is walked before boost.Reset() runs, so every index still gets its
            // highlight turned off, and an empty selection just skips the loop.
            while (selectedIndices.MoveNext())
            {
                var selectedIndex = selectedIndices.Current;
                setSelection.Dispatch(selectedIndex, false);
            }
            boost.Reset();
        }
    }
}
