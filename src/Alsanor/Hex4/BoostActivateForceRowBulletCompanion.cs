namespace Alsanor.Hex4
{
    using Entitas;

    // Like the force bomb boost, on an item with hitpoints: every item of its row becomes a horizontal bullet
    // that goes off at once and hits all layers where it stands.
    public class BoostActivateForceRowBulletCompanion : BoostActivateForceBombCompanion
    {
        protected override void InitSpecial(Entity item, int index) {
            // Each item of the tapped cell's row, the tapped one included, becomes a bullet at its
            // own index.
            foreach (var rowItem in board.FindItemsAtSameRow(index)) {
                var rowIndex = rowItem.GetComponent<BoardPosition>(CId.BoardPosition).index;

                itemFactory.InitBullet(rowItem, rowIndex);
                rowItem.GetComponent<ViewComponent>(CId.ViewComponent).prefabId = "Prefabs/Game/Items/BulletPrefab_Horizontal";
                rowItem.AddComponent<Activated>(CId.Activated);
                // BulletShooting is swapped for Exploding with radius 0 and amount 1. Each bullet
                // then hits only its own cell, once, on all layers.
                rowItem.RemoveComponent(CId.BulletShooting);

                var exploding = rowItem.AddComponent<Exploding>(CId.Exploding);
                exploding.radius = 0;
                exploding.amount = 1;
                exploding.destroyAllLayers = true;
            }
        }
    }
}
