/*
 * Turns the tapped item into a cross-line skill item and marks it Activated.
 */
namespace Alsanor.Hex4
{
    public class BoostActivateCrossLineCompanion : BoostPlaceSpecialCompanion
    {
        protected override void InitSpecial(Entitas.Entity item, int index) {
            itemFactory.InitSkillCrossLine(item, index);
            item.AddComponent<Activated>(CId.Activated);
        }
    }
}
