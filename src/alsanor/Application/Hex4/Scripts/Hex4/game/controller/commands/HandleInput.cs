using System.Collections.Generic;
using Entitas;
using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
    // What the tap and drag input commands share: the phases, the current move and the board, finding an
    // item by component, (de)selecting a field and swapping two items.
    public abstract class HandleInput : Command
    {
        [Inject] public IGamePhases phases { get; set; }
        [Inject] public ICurrentMove move { get; set; }
        [Inject] public IBoard board { get; set; }
        [Inject] public ISettings settings { get; set; }
        [Inject] public SetSelectionSignal setSelection { get; set; }
        [Inject] public MoveItemToSignal moveItemTo { get; set; }

        protected Entity FindByComponent(IList<Entity> entities, int compTypeId)
        {
            for (int i = 0, n = entities.Count; i < n; i++) {
                Entity entity = entities[i];
                if (entity.HasComponent(compTypeId)) {
                    return entity;
                }
            }
            return null;
        }

        protected void SetSelectionLayer(int itemIndex, bool selected)
        {
            setSelection.Dispatch(itemIndex, selected);
        }

        // Starts the move origin <-> target: both items snap in to the other's place, then
        // CheckSwapping (at the end of RenderSnappingIn) keeps the move or reverts it.
        protected void SwapItems(int origin, int target)
        {
            move.origin = origin;
            move.target = target;

            Entity originItem = board.GetItemAt(LayerId.Items, origin);
            Entity targetItem = board.GetItemAt(LayerId.Items, target);
            moveItemTo.Dispatch(originItem, target, settings.snapInDuration, false);
            moveItemTo.Dispatch(targetItem, origin, settings.snapInDuration, false);
            AddItemEventSwapping(originItem, true, board.GetDirection(origin, target));
            AddItemEventSwapping(targetItem, false, board.GetDirection(target, origin));

            phases.Enter(PhaseType.RenderSnappingIn);
        }

        // the item moved by the player (origin) is drawn above the other; an item that shoots in a
        // direction turns to the direction it is swapped in (RevertSwapping turns it back)
        private void AddItemEventSwapping(Entity item, bool isOrigin, int direction)
        {
            ItemEvents events = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
            var swapEvent = new ItemEvents.Event { id = isOrigin ? ItemEventId.SwapOrigin : ItemEventId.SwapTarget };
            swapEvent.options["target_layer"] = isOrigin ? LayerId.Covers : LayerId.Items;
            events.events.Add(swapEvent);

            if (item.HasComponent(CId.ShootingDirection)) {
                item.GetComponent<ShootingDirection>(CId.ShootingDirection).direction = direction;
                var rotationEvent = new ItemEvents.Event { id = ItemEventId.Swapping };
                rotationEvent.options["directions"] = new int[] { direction };
                events.events.Add(rotationEvent);
            }
        }
    }
}
