using System.Collections.Generic;
using Entitas;

namespace Alsanor.Hex4
{
    // The base of the systems that shoot lines across the board (bullets, stars, crosses, cannons).
    public abstract class ShootingSystem : Hex4System
    {
        [Inject]
        public IBoard board { get; set; }

        [Inject]
        public ISettings settings { get; set; }

        [Inject]
        public IAnimationHelper animationHelper { get; set; }

        [Inject]
        public IItemHelper itemHelper { get; set; }

        [Inject]
        public HitCollateralSignal hitCollateral { get; set; }

        [Inject]
        public HitBossSignal hitBoss { get; set; }

        // The direction of the swap that set the item at index off (from fromIndex);
        // an item not swapped (fromIndex -1) shoots north and south.
        protected int GetDirection(int index, int fromIndex)
        {
            return board.GetDirection(fromIndex, index);
        }

        // The indices of the line through index in direction, both ways, each up to the first blocker,
        // mapped to the direction the shot reaches them in.
        protected void CollectIndices(int index, int direction, Dictionary<int, int> indices, bool startItemCanBlock)
        {
            board.CollectInDirection(index, direction, indices, startItemCanBlock);
            board.CollectInDirection(index, BoardNeighbors.OPPOSITE_OF(direction), indices, startItemCanBlock);
        }

        // Marks the item that stops the shot from index in direction as hit from that direction.
        protected void AddBlockDirectionEffect(int index, int direction)
        {
            int blockIndex = board.GetNeighborIndex(index, direction);
            while (blockIndex >= 0 && !board.GetItemAt(LayerId.Items, blockIndex).HasComponent(CId.BlockShootingAndExplosions))
            {
                blockIndex = board.GetNeighborIndex(blockIndex, direction);
            }
            if (blockIndex < 0)
            {
                return;
            }
            Entity blocker = board.GetItemAt(LayerId.Items, blockIndex);
            blocker.EnsureComponent<Bullet_Dissolve>(CId.Bullet_Hit).direction = direction;
        }

        // Tells the view of the shot which of its directions (both ways along direction) are blocked;
        // offset names the side line of a triple shot (-1, 1) or the middle one (0).
        protected void AddExcludeDirs(ItemEvents.Event itemEvent, int index, int direction, int offset)
        {
            var exDirections = new List<int>();
            board.AddBlockDirs(index, direction, exDirections);
            itemEvent.options[offset == 0 ? "ex_direction" : "ex_direction" + offset] = exDirections;
        }

        // Hits every layer at the indices the shot reaches, and the boss there.
        protected void Shoot(int index, IList<int> indices, bool stunBoss)
        {
            for (int i = 0; i < indices.Count; i++)
            {
                hitCollateral.Dispatch(indices[i], false);
            }
            hitBoss.Dispatch(indices, indices.Count, stunBoss);
        }

        protected void AddCountDownEvent(Entity item, int roundCount)
        {
            ItemEvents itemEvents = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
            ItemEvents.Event countDown = new ItemEvents.Event { id = ItemEventId.CountDown };
            countDown.options["count_down"] = roundCount;
            itemEvents.events.Add(countDown);
        }
    }
}
