/*
 * A companion boost whose InitSpecial makes the given item a skill bomb at that index through the
 * item factory.
 */
namespace Alsanor.Hex4
{
    public class BoostReplaceBombCompanion : BoostPlaceSpecialCompanion
    {
        protected override void InitSpecial(Entitas.Entity item, int index)
        {
            itemFactory.InitSkillBomb(item, index);
        }
    }
}
