/*
 * Places a bullet-bomb special at the activated cell through SkillPlaceSpecialCompanion's checks
 * and write-back, and marks it Activated.
 */
using Entitas;

namespace Alsanor.Hex4
{
    public class ActivateColumnBursterCompanion : SkillPlaceSpecialCompanion
    {
        protected override void InitSpecial(Entity item, int index)
        {
            skillType = CompanionTypeId.ColumnBurster;
            itemFactory.InitBulletBomb(item, index);
            item.AddComponent<Activated>(CId.Activated);       
        }
    }
}
