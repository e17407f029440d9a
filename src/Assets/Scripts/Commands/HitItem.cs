/*
 * Applies one hit to one item by setting components and queuing view events that later systems act
 * on; nothing is removed here. An activate-once item is activated on its first hit unless its cell
 * stops destroying, otherwise an item with hitpoints gets a Damage marker. Independently, any
 * TriggerWhenHit item is queued a delayed Triggered event.
 */
using Entitas;
using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
    public class HitItem : Command
    {
        [Inject] public Entity item { get; set; }
        [Inject] public bool destroy { get; set; }
        [Inject] public IItemHelper itemHelper { get; set; }
        [Inject] public IRound round { get; set; }
	    [Inject] public UpdateGameUISignal updateGameUI { get; set; }
	    [Inject] public AddMovesFlyUISignal addMovesFlyUI { get; set; }
	    [Inject] public IBoard board { get; set; }

        public override void Execute()
        {
            // Removing ToActivateOnceOnHit and adding Activated below makes a later hit fall
            // through to the hitpoints branch instead of activating again; while activation is
            // pending the item takes no damage, even when the cell stops destroying.
            if (item.HasComponent(CId.ActivateOnceOnHit)
                && item.HasComponent(CId.ToActivateOnceOnHit)
                && !item.HasComponent(CId.Activated))
            {
                var boardPosition = item.GetComponent<BoardPosition>(CId.BoardPosition);
                if (!itemHelper.IsStopDestroying(boardPosition.index))
                {
                    var events = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
                    var eventAct = new ItemEvents.Event {
                            id = ItemEventId.Activated,
                        };
                    events .events.Add(eventAct);
                    item.RemoveComponent(CId.ToActivateOnceOnHit);
                    item.EnsureComponent<Activated>(CId.Activated);

                    var itemType = item.GetComponent<ItemType>(CId.ItemType);
                }
            }
            else if (item.HasComponent(CId.Hitpoints))
            {
                var damage = item.EnsureComponent<Damage>(CId.Damage);
                // The OR keeps destroy set once any hit in the same pass asked for it: a normal
                // hit after a destroying hit still leaves it true.
                damage.destroy |= destroy;
            }
            
            if (item.HasComponent(CId.TriggerWhenHit))
            {
                var boardPosition = item.GetComponent<BoardPosition>(CId.BoardPosition);
                if (!itemHelper.IsStopDestroying(boardPosition.index))
                {
                    var events = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
                    var eventAct = new ItemEvents.Event
                    {
                        id = ItemEventId.Triggered,
                    };
                    eventAct.AddBaseDelay(item);
                    events.events.Add(eventAct);
                    item.EnsureComponent(CId.Triggered);
                }
            }
        }
    }

    public class Damage : Hex4Component
    {
        public bool destroy;
    }
}
