/*
 * Queues a Selected or Deselected event on the field entity at a board index.
 */
using Alsanor.Hex4;
using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
    internal class SetSelection : Command
    {
        [Inject] public int index { get; set; }
        [Inject] public bool selected { get; set; }
        [Inject] public IBoard board { get; set; }

        public override void Execute()
        {
            // Indices outside 0 to board.count - 1, including negative ones, are ignored.
            if (index >= 0 && index < board.count) {
                Entitas.Entity itemEntity = board.GetItemAt(LayerId.Fields, index);
                var itemEvent = new ItemEvents.Event {
                    id = selected ? ItemEventId.Selected : ItemEventId.Deselected
                };
                ItemEvents events = itemEntity.EnsureComponent<ItemEvents>(CId.ItemEvents);
                events.events.Add(itemEvent);
            }
        }
    }
}
