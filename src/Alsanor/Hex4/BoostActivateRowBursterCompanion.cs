/*
 * Bursts whole rows around the tapped gem, but only when the tapped gem is a colored gem that
 * nothing blocks from swapping. Execute checks the cell with CanPutBurster, then BurstRows chooses
 * the rows, and BurstRow hits each cell and collects its index. The collected indices drive the
 * delayed burst animation and the boss hit. Only after that is the companion marked activated and
 * the items phase entered.
 */
namespace Alsanor.Hex4
{
    using System;
    using System.Collections.Generic;
    using Entitas;

    // The row burster boost: bursts the rows around the tapped gem (settings.rowBursterNum of them, the outer
    // two only at every second cell), as the row burster companion does.
    public class BoostActivateRowBursterCompanion : BoostActivateCompanion
    {
        [Inject]
        public HitCollateralSignal hitCollateral {
            get;
            set;
        }

        [Inject]
        public IAnimationHelper animationHelper {
            get;
            set;
        }

        [Inject]
        public ISettings settings {
            get;
            set;
        }

        [Inject]
        public HitBossSignal hitBoss {
            get;
            set;
        }

        public override void Execute() {
            // When the cell is refused, nothing is hit and ActivatedCompanion is not called, so
            // the boost stays unused.
            if (!CanPutBurster(activatedIndex)) {
                return;
            }

            int x = board.GetGridX(activatedIndex);
            int y = board.GetGridY(activatedIndex);
            List<int> affectedIndices = new List<int>();

            BurstRows(x, y, affectedIndices);

            // The RowBurst event goes on the item at the tapped cell itself.
            Entity burster = board.GetItemAt(LayerId.Items, activatedIndex);
            ItemEvents itemEvents = burster.EnsureComponent<ItemEvents>(CId.ItemEvents);
            itemEvents.events.Add(new ItemEvents.Event { id = ItemEventId.RowBurst });

            animationHelper.AddDelayedAnimation(activatedIndex, affectedIndices, settings.bulletAnimationDelay, 0.35f);
            hitBoss.Dispatch(affectedIndices, affectedIndices.Count, true);

            ActivatedCompanion();
            EnterHandleItemsPhase();
        }

        private void BurstRows(int x, int y, List<int> affectedIndices) {
            // Rows are counted around the center row y. With rowBursterNum 5, halfLength is 2: the
            // full rows are y, y+1 and y-1, and the half rows are y+2 and y-2. With 4, the full
            // rows are y, y+1 and y-1, plus one half row: y-2 in an odd column or y+2 in an even
            // one.
            int halfLength = settings.rowBursterNum / 2;

            BurstRow(x, y, affectedIndices, false);

            for (int i = 1; i < halfLength; i++) {
                BurstRow(x, y + i, affectedIndices, false);
                BurstRow(x, y - i, affectedIndices, false);
            }

            if (settings.rowBursterNum % 2 == 0) {
                // an even number: one half row more, on the side the hex column leans to
                BurstRow(x, x % 2 == 1 ? y - halfLength : y + halfLength, affectedIndices, true);
            } else {
                BurstRow(x, y + halfLength, affectedIndices, true);
                BurstRow(x, y - halfLength, affectedIndices, true);
            }
        }

        private void BurstRow(int x, int y, List<int> affectedIndices, bool onlyEverySecond) {
            // Rows above or below the board are skipped, so near an edge fewer cells are hit.
            if (x < 0 || x >= board.width || y < 0 || y >= board.height) {
                return;
            }

            for (int column = 0; column < board.width; column++) {
                // A half row keeps only the columns at an odd distance from x. For x 3 that is
                // columns 0, 2, 4 and so on, and never the tapped column.
                if (onlyEverySecond && Math.Abs(x - column) % 2 != 1) {
                    continue;
                }

                int index = board.GetIndex(column, y);
                affectedIndices.Add(index);
                hitCollateral.Dispatch(index, false);
            }
        }

        private bool CanPutBurster(int index) {
            bool swapBlocking = false;
            bool colored = false;

            foreach (Entity item in board.GetItemsAt(index)) {
                swapBlocking |= item.HasComponent(CId.SwapBlocking);
                // One colored, non-climbing item whose color may change is enough to allow the
                // burster, but any swap-blocking item on the cell refuses it.
                colored |= item.HasComponent(CId.ItemColor) && !item.HasComponent(CId.Climbing) && !item.HasComponent(CId.NoChangeColor);
            }

            return !swapBlocking && colored;
        }
    }
}
