/*
 * Moves a damaged, unstunned boss to a random free spot, then always dispatches HandleRefilling.
 * FindNextPosition collects every other head cell where HasEnoughFreeSpaceForBoss holds, and that
 * method checks each part offset with IsFree. For each part, the entity at its new cell is
 * recycled and dissolved, the part is animated and registered there, and an empty item fills its
 * old cell.
 */
using System.Collections.Generic;
using Entitas;
using strange.extensions.command.impl;

namespace Alsanor.Hex4 
{
    public class MoveBoss : Command
    {
        [Inject]
        public IBoard board { get; set; }

        [Inject]
        public ILevel level { get; set; }

        [Inject]
        public IItemFactory factory { get; set; }

        [Inject]
        public IEntityCache entityCache { get; set; }

        [Inject]
        public MoveItemToSignal moveItemTo { get; set; }

        [Inject]
        public HandleRefillingSignal handleRefilling { get; set; }

        [Inject]
        public IBoss boss { get; set; }

        [Inject]
        public EnterHandleItemsSignal enterHandleItems { get; set; }

        [Inject]
        public ResetItemSignal resetItem { get; set; }

        [Inject]
        public HitAllLayersSignal hitAllLayers { get; set; }

        [Inject]
        public DissolveItemSignal dissolveItem { get; set; }

        [Inject]
        public IObjectives objectives { get; set; }

        public override void Execute()
        {
            // The boss moves only after its objective count drops below its full hitpoints: with
            // 10 hitpoints, a count of 10 keeps it still and a count of 9 lets it move.
            var originalBossCount = objectives.GetTypeCount(ItemTypeId.Boss);
            if (originalBossCount < boss.currentBossData.hitpoints && !boss.isStunned)
            {
                BossData currentBoss = boss.currentBossData;
                BoardPosition currentPosition = boss.currentBoss.GetComponent<BoardPosition>(CId.BoardPosition);

                var newHeadIndex = FindNextPosition(currentBoss, currentPosition.index);
                var oldHeadIndex = currentPosition.index;

                // A value of -1 means no cell fits the whole boss, and the boss stays put.
                if (newHeadIndex != -1)
                {
                    for (var i = 0; i < currentBoss.partOffsets.Length; i++)
                    {
                        var offset = currentBoss.partOffsets[i];

                        // NONE marks the head itself; other offsets are resolved relative to the
                        // old and new head cells.
                        var oldPartIndex = offset == BoardNeighbors.NONE ? oldHeadIndex : board.GetNeighborIndex(oldHeadIndex, offset);
                        var newPartIndex = offset == BoardNeighbors.NONE ? newHeadIndex : board.GetNeighborIndex(newHeadIndex, offset);
                        // The entity already at the part's new cell is marked Recycle and
                        // dissolved before the part replaces it.
                        var partToDestroy = board.GetItemAt(LayerId.Items, newPartIndex);
                        partToDestroy.AddComponent(CId.Recycle);
                        dissolveItem.Dispatch(partToDestroy);

                        var itemMoved = board.GetItemAt(LayerId.Items, oldPartIndex);
                        moveItemTo.Dispatch(itemMoved, newPartIndex, 0.5f, false);
                        // The board entry is updated at once, while the move animation runs over
                        // 0.5 seconds.
                        board.SetItemAt(LayerId.Items, itemMoved, newPartIndex);

                        var emptyItem = entityCache.CreateEntity();
                        factory.InitEmptyItem(emptyItem, oldPartIndex, LayerId.Items);
                        board.SetItemAt(LayerId.Items, emptyItem, oldPartIndex);
                    }
                }
            }
            handleRefilling.Dispatch();
        }

        private int FindNextPosition(BossData boss, int currentPosition)
        {
            var emptyFields = new List<int>();
            for (int i = 0; i < board.count; i++)
            {
                if (i != currentPosition && HasEnoughFreeSpaceForBoss(i))
                {
                    emptyFields.Add(i);
                }
            }
            // Uniform random choice among the candidates, or -1 when there are none.
            return emptyFields.Count > 0 ? emptyFields[UnityEngine.Random.Range(0, emptyFields.Count)] : -1;
        }

        /// <summary>
        /// A head cell qualifies only if its field is neither Switcher nor Pipe and every part
        /// offset from it lands on a free cell.
        /// </summary>
        private bool HasEnoughFreeSpaceForBoss(int index)
        {
            BossData boss = this.boss.currentBossData;
            bool hasSpace = true;
            var field = board.GetItemAt(LayerId.Fields, index);
            if (field.HasComponent(CId.Switcher) || field.HasComponent(CId.Pipe))
            {
                hasSpace = false;
                return hasSpace;
            }
            for (int i = 0; i < boss.partOffsets.Length; i++)
            {
                var offset = boss.partOffsets[i];

                var candidateIndex = offset == BoardNeighbors.NONE ? index : board.GetNeighborIndex(index, offset);
                if (!IsFree(candidateIndex))
                {
                    hasSpace = false;
                    break;
                }
            }
            return hasSpace;
        }

        /// <summary>
        /// Any index outside 0 to count-1 is not free.
        /// </summary>
        private bool IsFree(int index)
        {
            if (index >= board.count || index < 0)
            {
                return false;
            }
            var result = true;
            IList<Entity> items = board.GetItemsAt(index);
            // Position 1 of the cell's stack is taken as the occupant that must be Swappable or
            // Empty.
            var itemsEntity = items[1];
            var field = board.GetItemAt(LayerId.Fields, index);
            if (field.HasComponent(CId.Switcher) || field.HasComponent(CId.Pipe))
            {
                return false;
            }
            // Even a swappable or empty occupant fails if any entity in the stack is Blocking or
            // SwapBlocking.
            if (!itemsEntity.HasComponent(CId.Swappable) && !itemsEntity.HasComponent(CId.Empty))
            {
                result = false;
            }
            else
            {
                for (int i = 0, itemsCount = items.Count; i < itemsCount; i++)
                {
                    var item = items[i];
                    if (item.HasComponent(CId.Blocking) || item.HasComponent(CId.SwapBlocking))
                    {
                        result = false;
                        break;
                    }
                }
            }

            return result;
        }
    }
}
