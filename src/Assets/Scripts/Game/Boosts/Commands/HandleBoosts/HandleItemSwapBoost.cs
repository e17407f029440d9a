/*
 * Item-swap boost handler: a cell is selectable when the item helper reports it swappable, and
 * SwapItems exchanges two Items-layer entities by animating each toward the other's cell.
 */
namespace Alsanor.Hex4
{
    public class HandleItemSwapBoost : HandleBoost
    {
        [Inject]
        public IItemHelper itemHelper { get; set; }

        [Inject]
        public MoveItemToSignal moveItemTo { get; set; }

        [Inject]
        public ISettings settings { get; set; }

        protected override bool IsSelectable(int index)
        {
            return itemHelper.IsSwappable(index);
        }

        protected void SwapItems(int originIndex, int targetIndex)
        {
            // Both entities are fetched before either move is dispatched, and both moves use the
            // same swap duration from settings, so the two animations run for the same time.
            var originItem = board.GetItemAt(LayerId.Items, originIndex);
            var targetItem = board.GetItemAt(LayerId.Items, targetIndex);
            var boostSwapDuration = settings.swapItemBoostMoveDuration;

            moveItemTo.Dispatch(originItem, targetIndex, boostSwapDuration, false);
            moveItemTo.Dispatch(targetItem, originIndex, boostSwapDuration, false);
        }
    }
}
