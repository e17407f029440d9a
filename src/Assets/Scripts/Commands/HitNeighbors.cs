/*
 * Spreads a combo's effect to the cells around it. Execute asks FindHittableNeighbors for the
 * affected neighbor cells, dispatches a layer hit for each, reports the neighbors and combo length
 * to the boss signal, and sends one wheel hit carrying the colour of the first combo cell whose
 * item has one. Neighbors are only gathered around combo cells whose stacks allow neighbor
 * hitting.
 */
using System.Collections.Generic;
using Entitas;
using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
    public class HitNeighbors : Command
    {
	    [Inject] public IList<int> items { get; set; }
        [Inject] public bool destroy { get; set; }
        [Inject] public IBoard board { get; set; }
        [Inject] public HitAllLayersSignal hitAllLayers { get; set; }
        [Inject] public HitBossSignal hitBoss { get; set; }
        [Inject] public HitWheelSignal hitWheel { get; set; }
        [Inject] public IItemHelper itemHelper { get; set; }

        public override void Execute()
        {
            var neighborIndices = FindHittableNeighbors();
            foreach (var index in neighborIndices)
            {
                hitAllLayers.Dispatch(index, destroy);
            }
            // The combo length goes in as the second argument, and false as the third whatever
            // this command's destroy flag is.
            hitBoss.Dispatch(neighborIndices, items.Count, false);
            for(int i = 0; i < items.Count; i++)
            {
                Entity itemEntity = board.GetItemAt(LayerId.Items, items[i]);
                if (itemEntity.HasComponent(CId.ItemColor))
                {
                    ItemColor color = itemEntity.GetComponent<ItemColor>(CId.ItemColor);
                    var hitWheelData = new HitWheelData();
                    hitWheelData.comboIndices = items;
                    hitWheelData.neighborIndices = neighborIndices;
                    hitWheelData.hitColor = color.id;
                    hitWheel.Dispatch(hitWheelData);

                    // At most one wheel hit per combo, coloured by the first coloured item in
                    // combo order.
                    break;
                }
            }
        }

        /// <summary>
        /// cleanIndices starts with the combo cells, so they are never treated as neighbors, and
        /// every neighbor is judged once even when it borders several combo cells. A
        /// stop-destroying neighbor is marked as seen but not returned; any other is returned only
        /// if some entity in it is HittableByNeighbor.
        /// </summary>
        IList<int> FindHittableNeighbors()
        {
            var cleanIndices = new List<int>(items);
            var neighborsWithCollateralToHit = new List<int>();

            foreach (var index in items)
            {
                var shouldHitNeighbors = IsHittingNeighbors(index);
                if (shouldHitNeighbors)
                {
                    var neighborIndices = board.GetNeighborIndices(index);
                    foreach (var neighborIndex in neighborIndices)
                    {
                        if (itemHelper.IsStopDestroying(neighborIndex))
                        {
                            if (!cleanIndices.Contains(neighborIndex))
                            {
                                cleanIndices.Add(neighborIndex);
                            }
                        }
                        else if (!cleanIndices.Contains(neighborIndex))
                        {
                            cleanIndices.Add(neighborIndex);
                            var entities = board.GetItemsAt(neighborIndex);
                            foreach (var entity in entities)
                            {
                                if (entity.HasComponent(CId.HittableByNeighbor))
                                {
                                    neighborsWithCollateralToHit.Add(neighborIndex);
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            return neighborsWithCollateralToHit;
        }

        /// <summary>
        /// The last assignment wins and the loop runs downward, so the entity with the lowest list
        /// index that has either component decides, and NeighborHitting beats SwapBlocking on the
        /// same entity. Example: [0] NeighborHitting, [1] SwapBlocking gives false, then true, so
        /// true. A cell with neither allows hitting.
        /// </summary>
        bool IsHittingNeighbors(int index)
        {
            var itemsInCell = board.GetItemsAt(index);
            var shouldHitNeighbors = true;
            for (var itemIndex = itemsInCell.Count - 1; itemIndex >= 0; --itemIndex)
            {
                var itemInCell = itemsInCell[itemIndex];
                if (itemInCell.HasComponent(CId.SwapBlocking))
                {
                    shouldHitNeighbors = false;
                }
                if (itemInCell.HasComponent(CId.NeighborHitting))
                {
                    shouldHitNeighbors = true;
                }
            }
            return shouldHitNeighbors;
        }
    }

    public class HitAllLayersSignal : strange.extensions.signal.impl.Signal<int, bool>
    {
    }

    public class HitBossSignal : strange.extensions.signal.impl.Signal<IList<int>, int, bool>
    {
    }

    public class HitWheelSignal : strange.extensions.signal.impl.Signal<HitWheelData>
    {
    }

    public class HitWheelData
    {
        public IList<int> neighborIndices { get; set; }
        public IList<int> comboIndices { get; set; }
        public ColorId hitColor { get; set; }
    }
}
