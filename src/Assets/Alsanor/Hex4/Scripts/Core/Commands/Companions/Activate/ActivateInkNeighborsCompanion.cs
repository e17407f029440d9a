/*
 * Paints each colored neighbor of the activated item in that item's color and flags each changed
 * neighbor for a view color update. The command returns early, without marking the companion
 * activated, when the activated Items entity has no ItemColor. Neighbors that are colorless or
 * already that color are left as they are.
 */
using System.Collections.Generic;
using Entitas;
using strange.extensions.injector.api;

namespace Alsanor.Hex4
{
    public class ActivateInkNeighborsCompanion : ActivateCompanion
    {
        [Inject]
        public IEntityCache entityCache { get; set; }

        [Inject]
        public InitItemSignal initItem { get; set; }

        [Inject]
        public ISettings settings { get; set; }

        [Inject]
        public HitItemSignal hitItem { get; set; }

       

        public override void Execute()
        {
            if (CanInkNeighbors(activatedIndex) == false)
            {
                return;
            }
            

            Entity targetItem = board.GetItemAt(LayerId.Items, activatedIndex);
            ColorId colorId = targetItem.GetComponent<ItemColor>(CId.ItemColor).id;


            IList<int> indexNeighbours = board.GetNeighborIndices(activatedIndex);
            foreach (int indexNeighbour in indexNeighbours)
            {
                Entity neighborItem = board.GetItemAt(LayerId.Items, indexNeighbour);
                ItemColor itemColor = neighborItem.GetComponent<ItemColor>(CId.ItemColor);

                if (itemColor != null && itemColor.id != colorId)
                {
                    itemColor.id = colorId;
                    neighborItem.EnsureComponent(CId.UpdateViewColor);
                }
            }
            ActivatedCompanion();
            EnterHandleItemsPhase();
        }

        /// <summary>
        /// Only the Items-layer entity is checked, so covers or fields at the index do not stop the
        /// inking.
        /// </summary>
        private bool CanInkNeighbors(int index)
        {
            Entity target = board.GetItemAt(LayerId.Items, index);

            return target.HasComponent(CId.ItemColor);
        }
    }
}
