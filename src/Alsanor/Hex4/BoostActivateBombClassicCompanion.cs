/*
 * Places a black hole on the tapped tile, activates it, and queues a SpiralIn event toward that
 * tile for every entity with hit points on the neighboring tiles.
 */
namespace Alsanor.Hex4
{
    using System.Collections.Generic;
    using Entitas;
    using UnityEngine;

    public class BoostActivateBombClassicCompanion : BoostPlaceSpecialCompanion
    {
        protected override void InitSpecial(Entity item, int index) {
            itemFactory.InitBlackHole(item, index);
            item.AddComponent<Activated>(CId.Activated);

            var indices = board.GetNeighborIndices(index);
            // Stays 0, so each neighbor's spiral starts after only its own base delay.
            var delayStep = 0f;

            for (var i = 0; i < indices.Count; i++) {
                var nextIndex = indices[i];
                var nextItems = board.GetItemsAt(nextIndex);

                foreach (var nextItem in nextItems) {
                    if (nextItem.HasComponent(CId.Hitpoints)) {
                        AttachSpiralInEvent(nextItem, index, delayStep);
                    }
                }
            }
        }

        /// <summary>
        /// Adds a SpiralIn event aimed at the center tile's screen position, applies the item's
        /// base delay plus the extra delay, then pushes the item's base delay on by the extra delay
        /// plus 0.1 s so its later events wait; with no extra delay, that is 0.1 s.
        /// </summary>
        private void AttachSpiralInEvent(Entity item, int index, float delay) {
            var itemEvenets = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
            var ev = new ItemEvents.Event {
                id = ItemEventId.SpiralIn,
                options = new System.Collections.Generic.Dictionary<string, object> {
                    {
                        "targetPosition", board.GetScreenPos(index)
                    }
                }
            };

            ev.AddBaseDelay(item);
            ev.delay += delay;
            itemEvenets.events.Add(ev);

            var eventsDelay = item.EnsureComponent<Delay>(CId.ItemEventsBaseDelay);
            eventsDelay.delay += delay + 0.1f;
        }
    }
}
