/*
 * Turns the item at the chosen cell into a bullet at that same index and marks it Activated
 * straight away, with skill type S_ActivateLine.
 */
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
    public class ActivateSkillLineCompanion : SkillPlaceSpecialCompanion 
    {
        protected override void InitSpecial(Entity item, int index)
        {
            skillType = CompanionTypeId.S_ActivateLine;

            itemFactory.InitBullet(item, index);
            item.AddComponent<Activated>(CId.Activated);
        }
    }
}
