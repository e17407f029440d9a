/*
 * Undoes a swap: the items at the move's origin and target are each sent to the other's cell over
 * snapBackDuration. Each item gets a swap event, shooters have their rotation reset, and the
 * RenderSnappingBack phase is entered last, after all of that is queued.
 */
using UnityEngine;
using Entitas;
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
	public class RevertSwapping : strange.extensions.command.impl.Command
	{
        [Inject]
        public ICurrentMove move { get; set; }
        [Inject]
        public IGamePhases phases { get; set; }
        [Inject]
        public ISettings settings { get; set; }
        [Inject]
        public IBoard board { get; set; }
		[Inject]
		public MoveItemToSignal moveItemTo { get; set; }

		public override void Execute()
		{
            var pivot = board.GetItemAt(LayerId.Items, move.origin);
            var target = board.GetItemAt(LayerId.Items, move.target);
            moveItemTo.Dispatch(pivot, move.target, settings.snapBackDuration, false);
            moveItemTo.Dispatch(target, move.origin, settings.snapBackDuration, false);
			// The pivot gets SwapTarget aimed at Items, and the target gets SwapOrigin aimed at
			// Covers.
			AddItemEventSwapping(pivot, false);
			AddItemEventSwapping(target, true);

			if (pivot.HasComponent (CId.ShootingDirection)) {
				AddItemEventDirection (pivot, 0);
			}
			if (target.HasComponent (CId.ShootingDirection)) {
				AddItemEventDirection (target, 0);
			}

            phases.Enter(PhaseType.RenderSnappingBack);
		}

		void AddItemEventSwapping(Entity item, bool active)
		{
			var events = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
			var itemEvent = new ItemEvents.Event () { id = active ? ItemEventId.SwapOrigin : ItemEventId.SwapTarget };
			itemEvent.options["target_layer"] = active ? LayerId.Covers : LayerId.Items;
            events.events.Add(itemEvent);
		}

		/// <summary>
		/// Appends a ResetRotation event and sets ShootingDirection.direction back to 0.
		/// </summary>
		void AddItemEventDirection(Entity item, int direction)
		{
			var events = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
			var itemEvent = new ItemEvents.Event () { id = ItemEventId.ResetRotation };
			events.events.Add(itemEvent);

			if (item.HasComponent (CId.ShootingDirection)) {
				var shootingDirection = item.GetComponent<ShootingDirection> (CId.ShootingDirection);
				shootingDirection.direction = 0;
			}
		}
	}
}
