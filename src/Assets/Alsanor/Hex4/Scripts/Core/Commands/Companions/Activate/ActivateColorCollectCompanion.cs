/*
 * When the activated cell holds a colored item, hits all layers at each cell whose Items entry
 * shares that color. It then shows a lightning effect from the target to those cells and hits
 * their neighbors. Without a color nothing is dispatched and the companion is not marked
 * activated.
 */
using System.Collections.Generic;
using Entitas;
using strange.extensions.injector.api;

namespace Alsanor.Hex4
{
    public class ActivateColorCollectCompanion : ActivateCompanion
    {
        [Inject]
        public HitAllLayersSignal hitAllLayers { get; set; }

        [Inject]
        public HitNeighborsSignal hitNeighbors { get; set; }

        [Inject]
        public ShowLightningBoltEffectSignal showLightningBoltEffectSignal { get; set; }

        public override void Execute()
        {
            if (HasColor(activatedIndex))
            {
                skillType = CompanionTypeId.ColorCollect;

                Entity target = board.GetItemAt(LayerId.Items, activatedIndex);
                ColorId affectedColor = target.GetComponent<ItemColor>(CId.ItemColor).id;

                var indices = new List<int>();
                // The target matches its own color, so its cell is always among the hit indices.
                for (int i = 0; i < board.count; i++)
                {
                    Entity item = board.GetItemAt(LayerId.Items, i);
                    if (item.HasComponent(CId.ItemColor))
                    {
                        ItemColor color = item.GetComponent<ItemColor>(CId.ItemColor);
                        if (affectedColor == color.id)
                        {
                            hitAllLayers.Dispatch(i, false);
                            indices.Add(i);
                        }
                    }
                }

                showLightningBoltEffectSignal.Dispatch(ItemEventId.ElectricBolt, target, indices, affectedColor);
                // Neighbor hits go out once for the whole list, after every per-cell hit.
                hitNeighbors.Dispatch(indices, false);

                ActivatedCompanion();
                EnterHandleItemsPhase();
            }
        }
    }
}
