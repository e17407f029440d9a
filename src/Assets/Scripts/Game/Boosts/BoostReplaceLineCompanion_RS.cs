/*
 * Companion boost that, when placed, turns random board items into delayed red shooters.
 * AddSpecial ignores its index and hands off to InitSpecial, which asks the board for random
 * Items-layer entries and converts each one at its own cell.
 */
namespace Alsanor.Hex4
{
    public class BoostReplaceLineCompanion_RS : BoostPlaceSpecialCompanion
    {
        protected override void AddSpecial(int index)
        {
            InitSpecial(null, 0);
        }

        protected override void InitSpecial(Entitas.Entity _item, int index)
        {
            // The result maps cell index to entity, and its keys, not the index argument, give
            // each converted item's position.
            var items = board.FindRandomItemWithComponent(LayerId.Items, 4);
            // The companion's move counter is set to 3 only when something was converted, so an
            // empty result leaves it untouched.
            if (items.Count > 0)
            {
                companion.remainingMoves = 3;
            }

            foreach (var key in items.Keys)
            {
                var item = items[key];
                itemFactory.InitBullet(item, key);
                var delayMovesShooting = item.AddComponent<DelayMovesShooting>(CId.DelayMovesShooting);
                delayMovesShooting.deltaMoves = 3;
                item.RemoveComponent(CId.Swappable);
                item.RemoveComponent(CId.AlwaysSwappable);
                item.RemoveComponent(CId.Eatable);
                item.RemoveComponent(CId.Activatable);
                item.RemoveComponent(CId.AutoMerging);
                item.RemoveComponent(CId.BulletShooting);
                item.RemoveComponent(CId.Dissolvable);
                item.RemoveComponent(CId.CollateralDelay);
                var layer = item.EnsureComponent<BoardItemLayer>(CId.BoardItemLayer);
                layer.id = LayerId.Items;
                layer.spriteId = "red_droid";
                layer.color = null;
                layer.cullingLayer = 0;
                item.EnsureComponent(CId.UpdateLayer);
            }
        }
    }
}
