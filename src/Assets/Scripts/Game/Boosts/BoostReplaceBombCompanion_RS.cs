/*
 * AddSpecial ignores its index and calls InitSpecial once, which finds its own items rather than
 * using the one it is passed. The companion's remainingMoves is set to 3 only when some gem was
 * found. Each found gem becomes a skill bomb that holds its delay, loses the components that let
 * it be swapped, eaten, activated, merged or dissolved, and takes a red droid sprite on the items
 * layer.
 */
namespace Alsanor.Hex4
{
    // Three random gems become bombs that wait three moves (shown as droids) before they go off;
    // BoostPostSwapBombCompanion counts the moves down.
    public class BoostReplaceBombCompanion_RS : BoostPlaceSpecialCompanion
    {
        protected override void AddSpecial(int index)
        {
            // The null item and the index 0 are never read, since InitSpecial picks its own gems.
            InitSpecial(null, 0);
        }

        protected override void InitSpecial(Entitas.Entity _item, int index)
        {
            var items = board.FindRandomItemWithComponent(LayerId.Items, 3);
            // With no gem found nothing changes, and the companion's count stays as it was.
            if (items.Count > 0)
            {
                companion.remainingMoves = 3;
            }

            foreach (var key in items.Keys)
            {
                var item = items[key];
                // The dictionary's key is the gem's board index, so the bomb is made at its own
                // place.
                itemFactory.InitSkillBomb(item, key);
                // The bomb's three delay moves, matching the companion's remainingMoves.
                item.AddComponent<DelayMovesShooting>(CId.DelayMovesShooting).deltaMoves = 3;

                // what PostSwapBombCompanion gives back when the moves are over
                item.RemoveComponent(CId.Swappable);
                item.RemoveComponent(CId.AlwaysSwappable);
                item.RemoveComponent(CId.Eatable);
                item.RemoveComponent(CId.Activatable);
                item.RemoveComponent(CId.AutoMerging);
                item.RemoveComponent(CId.Dissolvable);
                item.RemoveComponent(CId.ActivateOnceOnHit);
                item.RemoveComponent(CId.ToActivateOnceOnHit);
                item.RemoveComponent(CId.DissolveAfterActivation);

                var layer = item.EnsureComponent<BoardItemLayer>(CId.BoardItemLayer);
                layer.id = LayerId.Items;
                layer.spriteId = SpriteId.RED_DROID;
                layer.color = null;
                layer.cullingLayer = 0;
                item.EnsureComponent(CId.UpdateLayer);
            }
        }
    }
}
