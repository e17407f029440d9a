/*
 * Draws every swappable gem of the tapped gem's color onto magnetic cells around the tapped cell,
 * then hands over to the magneto render phase. Execute gets the tapped cell's color.
 * CollectMagneticIndices finds the gems to move, and CollectTargets searches outward from the
 * tapped cell for as many free magnetic cells. GetOverflowNeighbors supplies further start cells
 * when that search runs dry. MoveItems pairs gems with targets in order, and DrawTo replaces each
 * target's item with its gem, leaving an empty item behind.
 */
namespace Alsanor.Hex4
{
    using System.Collections.Generic;
    using Entitas;

    // The magneto boost: every swappable gem of the tapped gem's color is drawn to the tapped cell, onto the
    // magnetic items nearest to it (which go), as the magneto companion does.
    public class BoostActivateMagnetoCompanion : BoostActivateCompanion
    {
        [Inject]
        public ISettings settings {
            get;
            set;
        }

        [Inject]
        public IEntityCache repo {
            get;
            set;
        }

        [Inject]
        public MoveItemToSignal moveItemTo {
            get;
            set;
        }

        [Inject]
        public IItemFactory itemFactory {
            get;
            set;
        }

        [Inject]
        public RemoveAndScoreItemSignal removeAndScoreItem {
            get;
            set;
        }

        [Inject]
        public IItemHelper itemHelper {
            get;
            set;
        }

        public override void Execute() {
            // A tapped cell that cannot be swapped does nothing, and the phase stays as it is.
            if (!itemHelper.IsSwappable(activatedIndex)) {
                return;
            }

            ColorId colorId = GetColorId(activatedIndex);

            // Colorless items (no ItemColor) stop here, so nothing moves and the companion is not
            // activated.
            if (colorId != ColorId.None) {
                MoveItems(colorId);
                move.target = move.origin = activatedIndex;

                ActivatedCompanion();
                phases.Enter(PhaseType.RenderMagneto);
            }
        }

        private void MoveItems(ColorId colorId) {
            List<int> magneticIndices = CollectMagneticIndices(colorId);
            List<int> targetIndices = new List<int>();

            // The tapped cell is always the first target, so the tapped gem, being in both lists,
            // stays put.
            CollectTargets(magneticIndices.Count, activatedIndex, targetIndices);

            // Breadth-first search stops early when the neighbourhood holds too few magnetic
            // cells; each overflow cell then seeds a new search until enough targets exist or the
            // overflow is used up.
            if (targetIndices.Count < magneticIndices.Count) {
                Queue<int> overflow = GetOverflowNeighbors(magneticIndices.Count, activatedIndex, targetIndices);

                while (targetIndices.Count < magneticIndices.Count && overflow.Count > 0) {
                    CollectTargets(magneticIndices.Count, overflow.Dequeue(), targetIndices);
                }
            }

            // a gem of the color that already stands on a target stays there
            for (int i = targetIndices.Count - 1; i >= 0; i--) {
                int index = targetIndices[i];

                // Removing from both lists keeps targets never more than gems; walking back to
                // front keeps RemoveAt from shifting indices not yet visited.
                if (magneticIndices.Remove(index)) {
                    targetIndices.RemoveAt(i);
                }
            }

            // Gems left without a target stay where they are. For example, red gems at 5 (tapped),
            // 12 and 20 with targets 5, 6 and 7: 5 drops from both lists, then 12 goes to 6 and 20
            // to 7.
            for (int i = 0; i < targetIndices.Count; i++) {
                DrawTo(magneticIndices[i], targetIndices[i]);
            }
        }

        // From the start, the swappable magnetic cells around it, breadth first, until there are enough.
        private void CollectTargets(int maxCount, int startIndex, List<int> targetIndices) {
            // The start is added without the IsFreeTarget check; only a duplicate is refused.
            if (!targetIndices.Contains(startIndex)) {
                targetIndices.Add(startIndex);
            }

            Queue<int> open = new Queue<int>();
            open.Enqueue(startIndex);

            while (open.Count > 0 && targetIndices.Count < maxCount) {
                foreach (int neighbor in board.GetNeighborIndices(open.Dequeue())) {
                    if (IsFreeTarget(neighbor, targetIndices)) {
                        targetIndices.Add(neighbor);

                        // Breaking before the enqueue stops the search exactly at maxCount.
                        if (targetIndices.Count == maxCount) {
                            break;
                        }

                        open.Enqueue(neighbor);
                    }
                }
            }
        }

        // Where to go on when the start's surroundings are closed: the nearest free cells, ring by ring.
        private Queue<int> GetOverflowNeighbors(int amount, int startIndex, List<int> targetIndices) {
            Queue<int> result = new Queue<int>();

            // With no radius limit, the rings run until amount free cells are found or the board
            // ends.
            foreach (IList<int> ring in board.GetNeighborIndicesInRadius(startIndex, int.MaxValue)) {
                foreach (int index in ring) {
                    if (IsFreeTarget(index, targetIndices)) {
                        result.Enqueue(index);

                        if (result.Count >= amount) {
                            return result;
                        }
                    }
                }
            }

            return result;
        }

        private bool IsFreeTarget(int index, List<int> targetIndices) {
            return itemHelper.IsSwappable(index)
                && board.GetItemAt(LayerId.Items, index).HasComponent(CId.Magnetic)
                && !targetIndices.Contains(index);
        }

        private void DrawTo(int magneticIndex, int targetIndex) {
            Entity target = board.GetItemAt(LayerId.Items, targetIndex);
            // A key on the target opens its locks before the target is removed.
            BoostActivateForceBombCompanion.OpenLockOfKey(board, target);
            // spawnItem false leaves the cell for the incoming gem rather than a new item.
            removeAndScoreItem.Dispatch(target, new RemoveAndScoreItem.Options { removeView = true, spawnItem = false });

            Entity magnetic = board.GetItemAt(LayerId.Items, magneticIndex);
            moveItemTo.Dispatch(magnetic, targetIndex, settings.magnetoCompanionAnimationDuration, false);

            // The gem's old cell gets a fresh empty item so the Items layer has no hole.
            Entity empty = repo.CreateEntity();
            itemFactory.InitEmptyItem(empty, magneticIndex, LayerId.Items);
            board.SetItemAt(LayerId.Items, empty, magneticIndex);
        }

        private List<int> CollectMagneticIndices(ColorId colorId) {
            List<int> indices = new List<int>();

            // Scanning in ascending order fixes the gems' pairing order with the targets.
            for (int index = 0; index < board.count; index++) {
                if (itemHelper.IsSwappable(index) && GetColorId(index) == colorId) {
                    indices.Add(index);
                }
            }

            return indices;
        }

        private ColorId GetColorId(int index) {
            ItemColor color = board.GetItemAt(LayerId.Items, index).GetComponent<ItemColor>(CId.ItemColor);
            return color == null ? ColorId.None : color.id;
        }
    }
}
