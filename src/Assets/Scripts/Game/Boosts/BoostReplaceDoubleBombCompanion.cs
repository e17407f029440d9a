/*
 * Turns the placed item into a double bomb skill, then sets its Exploding component's amount to 2
 * once the factory has set it up.
 */
namespace Alsanor.Hex4
{
    public class BoostReplaceDoubleBombCompanion : BoostPlaceSpecialCompanion
    {
        protected override void InitSpecial(Entitas.Entity item, int index)
        {
            itemFactory.InitSkillDoubleBomb(item, index);
            var exploding = item.GetComponent<Exploding>(CId.Exploding);
            exploding.amount = 2;
        }
    }
}
