/*
 * Turns the item that the companion boost places into a cross line skill at the given index.
 */
namespace Alsanor.Hex4
{
    public class BoostReplaceCrossLineCompanion : BoostPlaceSpecialCompanion
    {
        protected override void InitSpecial(Entitas.Entity item, int index)
        {
            itemFactory.InitSkillCrossLine(item, index);
        }
    }
}
