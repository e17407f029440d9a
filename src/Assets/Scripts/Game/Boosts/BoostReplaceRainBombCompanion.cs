/*
 * Companion boost that turns the given item into a rainbow item at its index.
 */
namespace Alsanor.Hex4
{
    public class BoostReplaceRainBombCompanion : BoostPlaceSpecialCompanion
    {
        protected override void InitSpecial(Entitas.Entity item, int index)
        {
            itemFactory.InitRainbow(item, index);
        }
    }
}
