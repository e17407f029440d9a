/*
 * Companion boost that converts the one item it is given into a red shooter whose firing waits
 * three moves, and always sets the companion's move counter to 3.
 */
namespace Alsanor.Hex4
{
    public class BoostReplaceLineCompanion_S : BoostPlaceSpecialCompanion
    {
        protected override void InitSpecial(Entitas.Entity item, int index)
        {
            itemFactory.InitBullet(item, index);
            var delayMovesShooting = item.AddComponent<DelayMovesShooting>(CId.DelayMovesShooting);
            delayMovesShooting.deltaMoves = 3;
            companion.remainingMoves = 3;
            var layer = item.EnsureComponent<BoardItemLayer>(CId.BoardItemLayer);
            layer.id = LayerId.Items;
            layer.spriteId = "red_droid";
            layer.color = null;
            layer.cullingLayer = 0;
            item.EnsureComponent(CId.UpdateLayer);
            // These removals come after InitBullet, so the components are taken off even if the
            // bullet setup added any of them.
            item.RemoveComponent(CId.Swappable);
            item.RemoveComponent(CId.AlwaysSwappable);
            item.RemoveComponent(CId.Eatable);
            item.RemoveComponent(CId.Activatable);
            item.RemoveComponent(CId.AutoMerging);
            item.RemoveComponent(CId.BulletShooting);
            item.RemoveComponent(CId.Dissolvable);
            item.RemoveComponent(CId.CollateralDelay);
        }
    }
}
