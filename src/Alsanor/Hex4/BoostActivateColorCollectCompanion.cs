/*
 * Clears every item that shares the tapped item's color. All layers are hit at each such tile, a
 * lightning effect runs across them, and their neighbors are hit too, before the shared wrap-up
 * and item-handling phase. A tapped item with no color does nothing.
 */
namespace Alsanor.Hex4
{

    using Entitas;
    using UnityEngine;
    using System.Collections.Generic;
    using Alsanor.Hex4;

    public class BoostActivateColorCollectCompanion : BoostActivateCompanion
    {
        [Inject]
        public HitAllLayersSignal hitAllLayers {
            get;
            set;
        }

        [Inject]
        public HitNeighborsSignal hitNeighbors {
            get;
            set;
        }

        [Inject]
        public ShowLightningBoltEffectSignal showLightningBoltEffectSignal {
            get;
            set;
        }

        public override void Execute() {
            if (HasColor(activatedIndex)) {

                var colorItem = board.GetItemAt(LayerId.Items, activatedIndex);
                ColorId color = colorItem.GetComponent<ItemColor>(CId.ItemColor).id;
                var indices = new List<int>();

                // Scans every tile; the tapped tile matches its own color, so it is always among
                // the hit indices.
                for (int index = 0; index < board.count; index++) {
                    Entity item = board.GetItemAt(LayerId.Items, index);

                    if (item.HasComponent(CId.ItemColor)) {
                        var itemColor = item.GetComponent<ItemColor>(CId.ItemColor);

                        if (color == itemColor.id) {
                            hitAllLayers.Dispatch(index, false);
                            indices.Add(index);
                        }
                    }
                }

                showLightningBoltEffectSignal.Dispatch(ItemEventId.ElectricBolt, colorItem, indices, color);

                // Neighbors of the whole set are hit once, after the effect is queued.
                hitNeighbors.Dispatch(indices, false);

                ActivatedCompanion();
                EnterHandleItemsPhase();
            }
        }
    }
}
