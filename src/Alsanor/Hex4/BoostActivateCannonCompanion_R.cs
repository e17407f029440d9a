/*
 * Converts randomly chosen board items into cannon gems instead of changing the tapped tile, which
 * must still pass CanPlaceSpecial first.
 */
namespace Alsanor.Hex4
{
    using Entitas;
    using UnityEngine;

    public class BoostActivateCannonCompanion_R : BoostPlaceSpecialCompanion
    {
        [Inject]
        public IColors colors {
            get;
            set;
        }

        /// <summary>
        /// Ignores the index and skips the write-back that the base AddSpecial performs.
        /// </summary>
        protected override void AddSpecial(int index) {
            InitSpecial(null, 0);
        }

        protected override void InitSpecial(Entity item, int index) {

            var randomItemDictionary = board.FindRandomItemWithComponent(LayerId.Items, 5);
            // Each chosen entity keeps its own color, or gets a random one if it has none; any
            // exception ends the loop and is discarded.
            try {
                foreach (int key in randomItemDictionary.Keys) {
                    Entity originalItem = randomItemDictionary[key];
                    ItemColor compo = originalItem.GetComponent<ItemColor>(CId.ItemColor);
                    ColorId colorId = ColorId.Color0;

                    if (compo != null) {
                        colorId = compo.id;
                    } else {
                        colorId = colors.GetRandColor();
                    }
                    itemFactory.InitCannonGem(originalItem, key, colorId, 7);
                }

            } catch (System.Exception) {

            }
        }
    }
}
