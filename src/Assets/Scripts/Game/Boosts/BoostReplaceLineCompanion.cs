/*
 * Turns the placed item into a bullet through the item factory's InitBullet.
 */
namespace Alsanor.Hex4
{
    public class BoostReplaceLineCompanion : BoostPlaceSpecialCompanion
    {
        protected override void InitSpecial(Entitas.Entity item, int index)
        {
            itemFactory.InitBullet(item, index);
        }
    }
}
