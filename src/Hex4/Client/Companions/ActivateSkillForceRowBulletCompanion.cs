/*
 * Skill that turns every item in the chosen cell's row into a horizontal bullet that is already
 * Activated and carries Exploding with radius 0 and destroyAllLayers set. CanPlaceSpecial accepts
 * any cell where some stacked entity has Hitpoints.
 */
using System.Collections.Generic;
using strange.extensions.context.api;
using strange.extensions.injector.api;
using strange.extensions.signal.impl;
using strange.extensions.command.api;
using strange.extensions.command.impl;
using Alsanor.Foundation.Json;

using Alsanor.Utils;


using Entitas;
using UnityEngine;

namespace Alsanor.Hex4
{   
    public class ActivateSkillForceRowBulletCompanion : SkillPlaceSpecialCompanion
    {
        protected override bool CanPlaceSpecial(int index)
        {
            var items = board.GetItemsAt(index);
            bool hasHitpointsComponent = false;
            foreach (var item in items) {
                hasHitpointsComponent |= item.HasComponent(CId.Hitpoints);
            }
            return hasHitpointsComponent;
        }

        protected override void InitSpecial(Entity _item, int index)
        {
            skillType = CompanionTypeId.S_ActivateForceRowBullet;

            List<Entity> itemsAtSameRow = board.FindItemsAtSameRow(index);

            // Each row item is re-initialised at its own board index, read from BoardPosition, not
            // at the chosen index.
            for (int i = 0; i < itemsAtSameRow.Count; i++)
            {
                Entity rowItem = itemsAtSameRow[i];
                int rowIndex = rowItem.GetComponent<BoardPosition>(CId.BoardPosition).index;

                itemFactory.InitBullet(rowItem, rowIndex);

                ViewComponent viewComponent = rowItem.GetComponent<ViewComponent>(CId.ViewComponent);
                viewComponent.prefabId = "Prefabs/Game/Items/BulletPrefab_Horizontal";
                rowItem.AddComponent<Activated>(CId.Activated);
    
                //remove shooting bullet
                rowItem.RemoveComponent(CId.BulletShooting);

                Exploding exploding = rowItem.AddComponent<Exploding>(CId.Exploding);
                exploding.radius = 0;
                exploding.amount = 1;
                exploding.destroyAllLayers = true;
            }
        }
    }
}
