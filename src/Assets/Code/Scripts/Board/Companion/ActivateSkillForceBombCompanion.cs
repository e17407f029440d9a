/*
 * Places a small black hole on a tapped cell, but only when something in that cell has hitpoints.
 * Before the item is converted, its type, remaining hitpoints and color are credited to the
 * objectives and its key lock is checked. The conversion then overwrites that data.
 */
using Entitas;

namespace Alsanor.Hex4
{
	public class ActivateSkillForceBombCompanion : SkillPlaceSpecialCompanion
	{
		public ActivateSkillForceBombCompanion ()
		{
		}

		/// <summary>
		/// True when at least one item in the cell's stack has Hitpoints; once the flag is set by
		/// |= it stays set, and an empty stack gives false.
		/// </summary>
		protected override bool CanPlaceSpecial(int index)
		{
			var itemAffected = board.GetItemsAt(index);
			bool hasHitpoints = false;
			foreach (var item in itemAffected)
			{
				hasHitpoints |= item.HasComponent(CId.Hitpoints);
			}
			return hasHitpoints;
		}
		/// <summary>
		/// Credits the type by its remaining hitpoint amount, for example 3 for an item with 3
		/// hitpoints, and the color by 1; each credit needs its own component.
		/// </summary>
		private void AddToObjective(Entity item)
		{
			var itemType = item.GetComponent<ItemType>(CId.ItemType);
			var hitpoints = item.GetComponent<Hitpoints>(CId.Hitpoints);
			if (itemType != null && hitpoints != null)
			{
				objectives.AddType(itemType.id, hitpoints.amount);
			}
			if (item.HasComponent(CId.ItemColor))
			{
				var color = item.GetComponent<ItemColor>(CId.ItemColor);
				objectives.AddColor(color.id, 1);
			}
		}
		protected override void InitSpecial (Entity item, int index)
		{
			skillType = CompanionTypeId.S_ActivateForceBomb;
			// Objectives and key lock must be handled before InitSmallBlackHole rebuilds the
			// entity and its type, hitpoints and color are gone.
			AddToObjective (item);
			CheckKeyLock (item);
			itemFactory.InitSmallBlackHole (item, index);
			item.AddComponent<Activated> (CId.Activated);
		}
	}
}
