/*
 * Turns the placed item into a double bomb skill at its index, marked Activated.
 */
namespace Alsanor.Hex4
{
    public class BoostActivateDoubleBombCompanion : BoostPlaceSpecialCompanion
    {
        protected override void InitSpecial(Entitas.Entity item, int index) {
            itemFactory.InitSkillDoubleBomb(item, index);
            item.AddComponent<Activated>(CId.Activated);
        }
    }
}
