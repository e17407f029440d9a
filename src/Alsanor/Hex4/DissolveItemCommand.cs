/*
 * Schedules a dissolve event, with the item's base delay, on the item's ItemEvents list. An item
 * carrying Bullet_Activated gets a Bullet_Dissolve event with its direction instead.
 */
using UnityEngine;
using Entitas;
using strange.extensions.command.impl;

namespace Alsanor.Hex4 {
    public class DissolveItem : Command {
        [Inject]
        public Entity item { get; set; }

        public override void Execute() {
            var itemEvents = item.EnsureComponent<ItemEvents>( CId.ItemEvents );

            if( item.HasComponent( CId.Bullet_Activated ) ) {
                var bullet = item.GetComponent<Bullet_Dissolve>( CId.Bullet_Activated );

                var itemEvent = new ItemEvents.Event { id = ItemEventId.Bullet_Dissolve };
                itemEvent.options["directions"] = bullet.direction;
                itemEvent.AddBaseDelay( item );
                itemEvents.events.Add( itemEvent );

                // Removing the marker makes a later dissolve of the same item fall back to the
                // plain Dissolve event.
                item.RemoveComponent( CId.Bullet_Activated );
            } else {
                var dissolveEvent = new ItemEvents.Event { id = ItemEventId.Dissolve };
                dissolveEvent.AddBaseDelay( item );
                itemEvents.events.Add( dissolveEvent );
            }
        }
    }

    public class Bullet_Dissolve : Hex4Component {
        public int direction;
    }
}
