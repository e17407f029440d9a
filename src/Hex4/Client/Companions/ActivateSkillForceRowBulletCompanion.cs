using System.Collections.Generic;
using strange.extensions.context.api;
using strange.extensions.injector.api;
using strange.extensions.reflection.api;
using strange.extensions.pool.api;
using strange.extensions.signal.impl;
using strange.extensions.mediation.api;
using strange.extensions.mediation.impl;
using strange.extensions.command.api;
using strange.extensions.command.impl;
using strange.extensions.implicitBind.api;
using strange.extensions.promise.api;
using strange.extensions.promise.impl;
using strange.extensions.dispatcher.api;
using strange.extensions.sequencer.api;
using Alsanor.Unity;
using Alsanor.Unity.Native;
using Alsanor.Signals;
using Alsanor.Foundation.Json;

using Alsanor.Coroutines;
using Alsanor.SceneManagement;
using Alsanor.AssetManagement;
using Alsanor.Threading;
using Alsanor.Email;
using Alsanor.UnityFormsSupport;
using Alsanor.Utils;
using Alsanor.Foundation.Tasks;
using Alsanor.Foundation.LifecycleManagement;

using Alsanor.Squirrel;
using Alsanor.Squirrel.Mediation;
using Ninject.Modules;
using Alsanor.Squirrel.GameServer;
using Alsanor.Foundation.Support.GameData;
using Alsanor.Foundation.CoreMetrics;
using Alsanor.Wacc;
using Alsanor.Issues;
using Alsanor.Squirrel.User.BirthDateCollection;
using Alsanor.Platforms.iOS.GameCenter;
using Alsanor.Foundation.Support.Configuration;
using Alsanor.Squirrel.Support.Configuration;
using Alsanor.QualityAssuranceSuite;

using Entitas;
using UnityEngine;
using Alsanor.Hex;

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
