/*
 * Picks two distinct swappable tiles at random as the inputs of the item-swap boost.
 */
namespace Alsanor.Hex4
{
    using System.Collections.Generic;
    using Alsanor.Utils;

    public class ActivateItemSwapBoost : ActivateBoost
    {
        [Inject]
        public IBoard board {
            get;
            set;
        }

        [Inject]
        public IItemHelper itemHelper {
            get;
            set;
        }

        protected void Activate() {
            var possibleIndices = new List<int>();

            for (int i = 0; i < board.count; i++) {

                if (itemHelper.IsSwappable(i)) {
                    possibleIndices.Add(i);
                }
            }

            // With fewer than two swappable tiles nothing is selected; otherwise the first two
            // entries after shuffling become the boost's two inputs.
            if (possibleIndices.Count >= 2) {
                possibleIndices.Shuffle();
                SetBoostSelection(possibleIndices[0]);
                SetBoostSelection(possibleIndices[1]);
            }
        }
    }
}
