/*
 * Companion boost that turns the given item into a bullet bomb at its index.
 */
namespace Alsanor.Hex4
{
    public class BoostReplaceTriLineCompanion : BoostPlaceSpecialCompanion
    {
        protected override void InitSpecial(Entitas.Entity item, int index)
        {
            itemFactory.InitBulletBomb(item, index);
        }
    }
}
