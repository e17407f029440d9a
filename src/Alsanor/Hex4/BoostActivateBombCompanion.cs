/*
 * Turns the tapped item into a skill bomb through InitSkillBombOne and marks it Activated.
 */
namespace Alsanor.Hex4
{
    using Entitas;
    using UnityEngine;

    public class BoostActivateBombCompanion : BoostPlaceSpecialCompanion
    {
        protected override void InitSpecial(Entity item, int index) {
            itemFactory.InitSkillBombOne(item, index);
            item.AddComponent<Activated>(CId.Activated);
        }
    }
}
