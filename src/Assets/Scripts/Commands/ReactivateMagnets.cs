/*
 * Recomputes every magnet cover on each call from the item beneath it. A magnet over an item with
 * ItemColor becomes SwapBlocking and Blocking and gets an Activated event; over any other item it
 * loses both and gets a Deactivated event.
 */
using Entitas;
using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
    public class ReactivateMagnets : Command
    {
        [Inject] public IBoard board { get; set; }
        [Inject] public ILevel level { get; set; }
        [Inject] public IEntityCache repo { get; set; }
        [Inject] public IItemFactory itemFactory { get; set; }
        [Inject] public ResetItemSignal resetItem { get; set; }

        public override void Execute()
        {
            for(int cellIndex = 0; cellIndex < board.count; ++cellIndex)
            {
                var cover = board.GetItemAt(LayerId.Covers, cellIndex);
                
                if(cover.HasComponent(CId.Magnet))
                {
                    var item = board.GetItemAt(LayerId.Items, cellIndex);
                    // The event goes to the cover's event list, but its base delay comes from the
                    // item in the same cell. An event is queued on every call, even when the state
                    // did not change.
                    var ie = cover.EnsureComponent<ItemEvents>(CId.ItemEvents);
                    if(item.HasComponent(CId.ItemColor))
                    {
                        cover.EnsureComponent(CId.SwapBlocking);
                        cover.EnsureComponent(CId.Blocking);

                        var activateEvent = new ItemEvents.Event {id = ItemEventId.Activated};
                        activateEvent.AddBaseDelay(item);
                        ie.events.Add(activateEvent);
                    }
                    else
                    {
                        cover.PreventComponent(CId.SwapBlocking);
                        cover.PreventComponent(CId.Blocking);

                        var deactivateEvent = new ItemEvents.Event {id = ItemEventId.Deactivated};
                        deactivateEvent.AddBaseDelay(item);
                        ie.events.Add(deactivateEvent);
                    }
                }
            }
        }
    }

    public class ResetItemSignal : strange.extensions.signal.impl.Signal<Entity>
    {
    }
}
