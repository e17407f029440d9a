/*
 * Places a black hole on a tapped cell that has an item with hitpoints. It first credits the
 * item's type, hitpoints and color to the objectives and checks its key lock. It then scans each
 * neighboring cell and gives every item with hitpoints a SpiralIn event toward the black hole's
 * screen position, skipping cells protected by a cover and stopping the scan at a lower-layer
 * stopper.
 */
using Entitas;
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public class ActivateSkillSuperForceBombCompanion : SkillPlaceSpecialCompanion
	{
		public ActivateSkillSuperForceBombCompanion ()
		{
		}

		/// <summary>
		/// Placement needs at least one item with Hitpoints in the cell's stack; an empty stack
		/// returns false.
		/// </summary>
		protected override bool CanPlaceSpecial(int index)
		{
			var itemAffected = board.GetItemsAt (index);
			bool hasHitpoints = false;
			foreach (var item in itemAffected) {
				hasHitpoints |= item.HasComponent (CId.Hitpoints);
			}
			return hasHitpoints;
		}
		/// <summary>
		/// Credits the item's type by its remaining hitpoints and its color by 1, each only when
		/// that component is present.
		/// </summary>
		private void AddToObjective (Entity item)
		{
			var itemType = item.GetComponent<ItemType> (CId.ItemType);
			var hitpoints = item.GetComponent<Hitpoints> (CId.Hitpoints);
			if (itemType != null && hitpoints != null) {
				objectives.AddType (itemType.id, hitpoints.amount);
			}
			if (item.HasComponent (CId.ItemColor)) {
				var color = item.GetComponent<ItemColor> (CId.ItemColor);
				objectives.AddColor (color.id, 1);
			}
		}
	protected override void InitSpecial (Entity item, int index)
	{
		skillType = CompanionTypeId.S_ActivateSuperBlackHole;
		// Runs before InitBlackHole so the item's original components are still there to be
		// counted.
		AddToObjective (item);
		CheckKeyLock (item);
		itemFactory.InitBlackHole (item, index);
		item.AddComponent<Activated> (CId.Activated);
				
		var neighbors = board.GetNeighborIndices (index);
		var delay = 0f;
		for (int i = 0; i < neighbors.Count; i++) {
			var n = neighbors [i];
			var cover = board.GetItemAt (LayerId.Covers, n);
					// A neighbor whose cover has DestroyStopping is skipped entirely; nothing in
					// that cell is pulled in.
					if (cover.HasComponent (CId.DestroyStopping)) {
						continue;
					}
			var items = board.GetItemsAt (n);
					// Walks the cell's item stack from the last entry to the first, so a
					// DestroyStoppingLowerLayer item shields every entry before it.
					for (int j = items.Count - 1; j >= 0; j--) {
						var nasty = items [j];
						// Spawner items are passed over but do not end the scan.
						if (nasty.HasComponent (CId.SpawnItem)) {
							continue;
						}
						if (nasty.HasComponent (CId.DestroyStoppingLowerLayer)) {
							break;
						}
						// Empty items have DestroyStopping prevented, so they do not act as a
						// stop.
						if (nasty.HasComponent (CId.Empty)) {
							nasty.PreventComponent (CId.DestroyStopping);
						}
						if (nasty.HasComponent (CId.Hitpoints)) {
							AttachSpiralInEvent (nasty, index, delay);
						}
					}
			delay += 0.0f;
		}
		
	}

		/// <summary>
		/// Adds a SpiralIn event whose target is the black hole's screen position and whose delay
		/// is the item's base delay plus delay. It then raises the item's event base delay by delay
		/// + 1, which is 1 when delay is 0 as it is here.
		/// </summary>
		private void AttachSpiralInEvent(Entity item, int index, float delay)
		{
			var itemEvents = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
			var evt = new ItemEvents.Event();
			evt.id = ItemEventId.SpiralIn;
			evt.options = new Dictionary<string, object>
			{
					{"targetPosition", board.GetScreenPos(index)}
			};
			evt.AddBaseDelay(item);
			evt.delay += delay;
			itemEvents.events.Add(evt);
			var itemEventDelay = item.EnsureComponent<Delay>(CId.ItemEventsBaseDelay);
			itemEventDelay.delay += delay + 1f;
		}
	}
}
