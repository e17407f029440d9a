/*
 * Turns the activated cell into a black-hole special and queues a spiral-in event, aimed at that
 * cell's screen position, on the hit-pointed items of neighboring cells. InitSpecial is called
 * from the base AddSpecial after the old item has been removed and scored, and before the entity
 * is stored back at the index.
 */
using System.Collections.Generic;
using Entitas;
using UnityEngine;

namespace Alsanor.Hex4
{
    public class ActivateBombClassicCompanion : ActivatePlaceSpecialCompanion
    {
        protected override void InitSpecial(Entity item, int index)
        {
            skillType = CompanionTypeId.BombClassic;
            itemFactory.InitBlackHole(item, index);
            item.AddComponent<Activated>(CId.Activated);

            var delay = 0.0f;
            var neighbors = board.GetNeighborIndices(index);
            for (int i = 0; i < neighbors.Count; i++)
            {
                int ni = neighbors[i];
                {
                    // A neighbor whose cover has DestroyStopping is skipped whole, so none of its
                    // items get a spiral event.
                    Entity cover = board.GetItemAt(LayerId.Covers, ni);
                    if (cover.HasComponent(CId.DestroyStopping))
                        continue;
                }

                IList<Entity> items = board.GetItemsAt(ni);

                {
                    // Walks the cell's stack from the last entry down. Spawn items are skipped,
                    // and a DestroyStoppingLowerLayer item ends the walk, so entries before it in
                    // the list are left alone.
                    for (int f = items.Count-1; f >= 0; f--)
                    {
                        Entity feachItem = items[f];

                        if (feachItem.HasComponent(CId.SpawnItem))
                            continue;

                        if (feachItem.HasComponent(CId.DestroyStoppingLowerLayer))
                            break;

                        if (feachItem.HasComponent(CId.Empty))
                        {
                            feachItem.PreventComponent(CId.DestroyStopping);
                        }

                        if (feachItem.HasComponent(CId.Hitpoints))
                        {
                            AttachSpiralInEvent(feachItem, index, delay);
                        }
                    }
                }
            }
        }

        private void AddToObjective(Entity item)
        {
            var itemType = item.GetComponent<ItemType>(CId.ItemType);
            objectives.AddType(itemType.id);

            if(item.HasComponent(CId.ItemColor))
            {
                var color = item.GetComponent<ItemColor>(CId.ItemColor);
                objectives.AddColor(color.id);
            }
        }

        private void AttachSpiralInEvent(Entity item, int index, float delay)
        {
            // Builds a SpiralIn event whose options carry the activated cell's screen position.
            // After AddBaseDelay the event's delay is raised by the given delay.
            var events = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
            var e = new ItemEvents.Event { id = ItemEventId.SpiralIn,
                options = new Dictionary<string,object>() { { "targetPosition", board.GetScreenPos(index) } } };
            e.AddBaseDelay(item);
            e.delay += delay;
            events.events.Add(e);

            var delayBase = item.EnsureComponent<Delay>(CId.ItemEventsBaseDelay);
            // Pushes the item's base delay past the spiral so later events queue after it.
            // Example: with delay 0 and a base of 0.5, the base becomes 1.5.
            delayBase.delay += delay + 1f;
        }
    }
}
