/*
 * Answers what item two special pieces merge into, using a two-level lookup keyed by both item
 * types. The lookup is built once, on first use. Every pair is entered in both inner maps, so
 * swapping the arguments gives the same result.
 */
using System.Collections.Generic;

namespace Alsanor.Hex4
{
    // What two specials make when they merge: the item type code (as in the level data) of the result.
    public static class BombMergeConstants
    {
        private static IDictionary<ItemTypeId, IDictionary<ItemTypeId, string>> _mergeMap;

        public static void InitMergeMap()
        {
            // Later calls return at once, which is why IsBomb and GetMergedType can call this
            // every time.
            if (_mergeMap != null)
            {
                return;
            }

            var bomb = new Dictionary<ItemTypeId, string>();
            var bullet = new Dictionary<ItemTypeId, string>();
            var rainbow = new Dictionary<ItemTypeId, string>();

            bomb[ItemTypeId.Bomb] = "B";
            // Chained assignments store each mixed pair both ways: Bomb with Bullet and Bullet
            // with Bomb both give "Z".
            bomb[ItemTypeId.Bullet] = bullet[ItemTypeId.Bomb] = "Z";
            bomb[ItemTypeId.Rainbow] = rainbow[ItemTypeId.Bomb] = "Y";
            bullet[ItemTypeId.Bullet] = "S";
            bullet[ItemTypeId.Rainbow] = rainbow[ItemTypeId.Bullet] = "X";
            rainbow[ItemTypeId.Rainbow] = "R";

            _mergeMap = new Dictionary<ItemTypeId, IDictionary<ItemTypeId, string>> {
                { ItemTypeId.Bomb, bomb },
                { ItemTypeId.Bullet, bullet },
                { ItemTypeId.Rainbow, rainbow },
            };
        }

        public static bool IsBomb(ItemTypeId type)
        {
            InitMergeMap();
            // True only for Bomb, Bullet and Rainbow, the three outer keys.
            return _mergeMap.ContainsKey(type);
        }

        // The merged type's code, or an empty string if the two do not merge.
        public static string GetMergedType(ItemTypeId typeA, ItemTypeId typeB)
        {
            InitMergeMap();
            IDictionary<ItemTypeId, string> merged;
            string type;
            // Example: (Rainbow, Bomb) finds the rainbow map and returns "Y". Any first type other
            // than the three fails the first lookup.
            if (_mergeMap.TryGetValue(typeA, out merged) && merged.TryGetValue(typeB, out type))
            {
                return type;
            }
            return string.Empty;
        }
    }
}
