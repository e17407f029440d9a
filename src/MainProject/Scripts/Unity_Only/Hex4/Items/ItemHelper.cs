/*
 * Answers questions about the items at a board index by checking the components and ItemType ids
 * of the entities that the injected board returns there. IterateOverAllBoardItems walks every
 * board index and calls a callback for each item of one type. AmountOnBoard, GetItems and
 * GetIndices collect its results into a count or a list. The other checks each look at one index,
 * or at one entity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Entitas;
using UnityEngine;


namespace Alsanor.Hex4
{
	public class ItemHelper : IItemHelper
	{

		/// <summary>
		/// Shared by all instances; IsDroppable returns true only for these three types.
		/// </summary>
		private static List<ItemTypeId> _dropItemTypes = new List<ItemTypeId> { ItemTypeId.Drop1, ItemTypeId.Drop2, ItemTypeId.Drop3 };

		[Inject]
		public IBoard board { get; set; }

		[Inject]
		public ISettings settings { get; set; }

		public ItemHelper ()
		{
			
		}

		public bool IsBlocked (int index)
		{
			// True if any item at the index has Blocking or SwapBlocking.
			return board.GetItemsAt (index).Any (item =>
				item.HasComponent (CId.Blocking) ||
			item.HasComponent (CId.SwapBlocking));
		}

		public bool IsSwappable (int index)
		{
			bool hasSwappable = false;
			var items = board.GetItemsAt (index);
			// The loop does not stop at the first Swappable item, so a SwapBlocking item anywhere
			// in the stack returns false. The result is true only with at least one Swappable item
			// and no SwapBlocking item; an empty index gives false.
			for (var i = items.Count - 1; i >= 0; i--) {
				var item = items [i];
				if (item.HasComponent (CId.SwapBlocking)) {
					return false;
				} else if (!hasSwappable && item.HasComponent (CId.Swappable)) {
					hasSwappable = true;
				}
			}
			return hasSwappable;
		}

		public bool IsDroppable (ItemTypeId id)
		{
			return _dropItemTypes.Contains (id);
		}

		public bool IsDestructableBlocker (int index)
		{
			var result = false;
			IList<Entity> items = board.GetItemsAt (index);
			for (int i = 0; i < items.Count; i++) {
				var item = items [i];
				// Needs one item that has both Hitpoints and Blocking; null entries are skipped.
				if (item != null && item.HasComponent (CId.Hitpoints) && item.HasComponent (CId.Blocking)) {
					result = true;
					break;
				}
			}

			return result;
		}

		public int AmountOnBoard (ItemTypeId id)
		{
			var amount = 0;
			this.IterateOverAllBoardItems (id, delegate (int index, Entity item) {
				amount += 1;
			});
			return amount;
		}

		public List<Entity> GetItems (ItemTypeId id)
		{
			var items = new List<Entity> ();
			// Collects every matching item, even when several share one index.
			this.IterateOverAllBoardItems (id, delegate (int index, Entity item) {
				items.Add (item);
			});
			return items;
		}

		public List<int> GetIndices (ItemTypeId id)
		{
			var indices = new List<int> ();
			// An index is added once per matching item, so it can appear more than once in the
			// list.
			this.IterateOverAllBoardItems (id, delegate (int index, Entity item) {
				indices.Add (index);
			});
			return indices;
		}

		public void IterateOverAllBoardItems (ItemTypeId id, Action<int, Entity> iterator)
		{
			// Visits indices in board.allIndices order and items in stack order. Null items and
			// items without an ItemType are skipped.
			for (var indexKey = 0; indexKey < board.allIndices.Count; indexKey++) {
				var index = board.allIndices [indexKey];
				var items = board.GetItemsAt (index);
				for (var keyValue = 0; keyValue < items.Count; keyValue++) {
					var item = items [keyValue];
					if (item != null && item.HasComponent (CId.ItemType)) {
						var itemType = item.GetComponent<ItemType> (CId.ItemType);
						if (itemType.id == id) {
							iterator (index, item);
						}
					}
				}
			}
		}

		public bool IsBlockingOrGlue (int index)
		{	
			// Only the Items layer is checked. A missing item, a missing ItemType or the Blocking
			// type each count as blocking.
			Entity item = this.board.GetItemAt (LayerId.Items, index);
			if (item == null) {
				return true;
			}

			ItemType itemType = item.GetComponent<ItemType> (CId.ItemType);
			if (itemType == null) {
				return true;
			}

			if (itemType.id == ItemTypeId.Blocking) {
				return true;
			}

			return false;
		}

		public bool IsStopDestroying (int index)
		{
			var items = this.board.GetItemsAt (index);
			// True as soon as any item at the index has DestroyStopping.
			for (var i = items.Count - 1; i >= 0; i--) {
				var item = items [i];

				if (item.HasComponent (CId.DestroyStopping)) {
					return true;
				}
			}

			return false;
		}

		public bool IsEmptyField (int index)
		{
			Entity field = this.board.GetItemAt (LayerId.Fields, index);
			// A field entity without a ViewComponent counts as empty, the same as no field at all.
			if (field == null || !field.HasComponent (CId.ViewComponent)) {
				return true;
			}

			return false;
		}

		public bool IsCoverConstrain (int index)
		{
			Entity cover = this.board.GetItemAt (LayerId.Covers, index);
			if (cover.HasComponent (CId.CoverConstrain)) {
				return true;
			}

			return false;
		}

		public bool IsNoChangeColor (int index)
		{
			Entity item = this.board.GetItemAt (LayerId.Items, index);
			if (item.HasComponent (CId.NoChangeColor)) {
				return true;
			}

			return false;
		}

		public bool IsStoneBomb (Entity item)
		{
			// An item without an ItemType is not a stone bomb; the seven StoneBomb types are.
			var type = item.GetComponent<ItemType> (CId.ItemType);
			if (type != null) {
				if (type.id == ItemTypeId.StoneBomb_Bomb
				    || type.id == ItemTypeId.StoneBomb_Bullet
				    || type.id == ItemTypeId.StoneBomb_Rainbow
				    || type.id == ItemTypeId.StoneBomb_StarBullet
				    || type.id == ItemTypeId.StoneBomb_DoubleBomb
				    || type.id == ItemTypeId.StoneBomb_DoubleRainbow
				    || type.id == ItemTypeId.StoneBomb_TriBullet) {
					return true;
				}
			}

			return false;
		}

		public bool IsCountDownStoneBomb (Entity item)
		{
			// Matches only the five CountDownStoneBomb types listed here.
			var type = item.GetComponent<ItemType> (CId.ItemType);
			if (type != null) {
				if (type.id == ItemTypeId.CountDownStoneBomb_Bomb
				    || type.id == ItemTypeId.CountDownStoneBomb_Bullet
				    || type.id == ItemTypeId.CountDownStoneBomb_Rainbow
				    || type.id == ItemTypeId.CountDownStoneBomb_StarBullet
				    || type.id == ItemTypeId.CountDownStoneBomb_TriBullet) {
					
					return true;
				}
			}

			return false;
		}

		public bool IsCountDownBomb (Entity item)
		{
			return item.HasComponent (CId.CountDownBomb);
		}
	}
}
