/*
 * Replaces the activated item with a bomb through ActivatePlaceSpecialCompanion and tags it with
 * Companion_Skill_Add and Activated.
 */
using Entitas;
using UnityEngine;

namespace Alsanor.Hex4
{
    public class ActivateInstaBombCompanion : ActivatePlaceSpecialCompanion
    {
        protected override void InitSpecial(Entity item, int index)
        {
            skillType = CompanionTypeId.InstaBomb;
            itemFactory.InitBomb(item, index);
            item.AddComponent(CId.Companion_Skill_Add);     //加分特效
            item.AddComponent<Activated>(CId.Activated);
        }
    }
}
