/*
 * Tile-clear boost handler that accepts a cell when any entity stacked there has Hitpoints,
 * HittableBoss or HittableTreasureBox.
 */
using System.Collections.Generic;
using Entitas;
using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
    public class HandleTileClearBoost : HandleBoost
    {
        protected override bool IsSelectable(int index)
        {
            IList<Entity> items = board.GetItemsAt(index);
            var width = false;
            // The loop scans the whole stack without stopping early, and one matching entity is
            // enough to make the cell selectable.
            for (int i = 0, itemsCount = items.Count; i < itemsCount; i++)
            {
                var e = items[i];
                if (e.HasComponent(CId.Hitpoints) || e.HasComponent(CId.HittableBoss) || e.HasComponent(CId.HittableTreasureBox))
                {
                    width = true;
                }
            }
            return width;
        }
    }
}
