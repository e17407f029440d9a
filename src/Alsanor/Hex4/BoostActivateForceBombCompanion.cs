namespace Alsanor.Hex4
{
    using Entitas;
    using UnityEngine;

    // A small black hole on an item with hitpoints, which it takes as collected.
    public class BoostActivateForceBombCompanion : BoostPlaceSpecialCompanion
    {
        /// <summary>
        /// Placeable only where some item in any layer of the cell has hitpoints, not only in the
        /// Items layer.
        /// </summary>
        protected override bool CanPlaceSpecial(int index) {
            var hasHitpoints = false;

            foreach (var item in board.GetItemsAt(index)) {
                hasHitpoints |= item.HasComponent(CId.Hitpoints);
            }

            return hasHitpoints;
        }

        protected override void InitSpecial(Entity item, int index) {
            // The item counts toward the objective, and a key opens its locks, before the item is
            // turned into the black hole.
            AddToObjective(item);
            OpenLockOfKey(board, item);
            itemFactory.InitSmallBlackHole(item, index);
            item.AddComponent<Activated>(CId.Activated);
        }

        // A key that goes (not by a hit) takes a hitpoint from the locks of its color.
        internal static void OpenLockOfKey(IBoard board, Entity item) {
            if (!item.HasComponent(CId.Key)) {
                return;
            }

            var keyColor = item.GetComponent<ItemColor>(CId.ItemColor);

            foreach (var lockItem in board.FindItemsWithComponent(LayerId.Covers, CId.Lock)) {
                if (lockItem.GetComponent<ItemColor>(CId.Lock_Color).id == keyColor.id) {
                    var damage = lockItem.EnsureComponent<Damage>(CId.Damage);
                    damage.destroy = false;
                    var hitpoints = lockItem.GetComponent<Hitpoints>(CId.Lock_Hitpoints);
                    // Clamped at zero, so a lock that is already at 0 stays at 0.
                    hitpoints.amount = Mathf.Max(0, hitpoints.amount - 1);
                }
            }
        }
    }
}
