/*
 * Turns the placed item into a bullet at its index and marks it Activated.
 */
namespace Alsanor.Hex4
{
    public class BoostActivateLineCompanion : BoostPlaceSpecialCompanion
    {
        protected override void InitSpecial(Entitas.Entity item, int index) {
            itemFactory.InitBullet(item, index);
            item.AddComponent<Activated>(CId.Activated);
        }
    }
}
