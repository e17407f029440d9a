/*
 * The star droid boost's special: the placed item becomes a bullet star and starts out activated.
 */
namespace Alsanor.Hex4
{
    public class BoostActivateStarDroidCompanion : BoostPlaceSpecialCompanion
    {
        protected override void InitSpecial(Entitas.Entity item, int index) {
            itemFactory.InitBulletStar(item, index);
            item.AddComponent<Activated>(CId.Activated);
        }
    }
}
