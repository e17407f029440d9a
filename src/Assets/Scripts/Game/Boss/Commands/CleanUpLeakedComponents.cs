/*
 * Walks every board cell and calls PreventComponent for ItemEventsBaseDelay on each Items-layer
 * entity. The cell count is read once, and cells with no Items-layer entity are skipped.
 */
using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
    public class CleanUpLeakedComponents : Command
    {
        [Inject]
        public IBoard board { get; set; }

        public override void Execute()
        {
            RemoveUnusedAnimationDelays();
        }

        void RemoveUnusedAnimationDelays()
        {
            int count = board.count;
            for (var i = 0; i < count; i++)
            {
                var item = board.GetItemAt(LayerId.Items, i);
                if (item != null)
                {
                    item.PreventComponent(CId.ItemEventsBaseDelay);
                }
            }
        }
    }
}
