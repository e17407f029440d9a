/*
 * Companion boost that ignores the chosen cell. AddSpecial calls InitSpecial with no item, which
 * picks random Items-layer entries from the board and turns each into a rainbow item at its own
 * cell.
 */
namespace Alsanor.Hex4
{
    public class BoostReplaceRainBombCompanion_R : BoostPlaceSpecialCompanion
    {
        protected override void AddSpecial(int index)
        {
            InitSpecial(null, 0);
        }

        protected override void InitSpecial(Entitas.Entity item, int index)
        {
            var items = board.FindRandomItemWithComponent(LayerId.Items, 1);
            foreach (var key in items.Keys)
            {
                var item1 = items[key];
                itemFactory.InitRainbow(item1, key);
            }
        }
    }
}
