/*
 * Turns the item at a random unblocked enter field into a drop item when the dropping state asks
 * for a spawn. Execute collects enter-field indices into _enterFields, which GetItemToReplace then
 * reads, so they must be set before it is called. A drop type is eligible only if the level has a
 * winning condition for it, that target plus the round's extra still exceeds the collected count,
 * and none of that type is on the board; one eligible type is picked at random.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Entitas;
using strange.extensions.command.impl;
using Alsanor.Utils;
using UnityEngine;

namespace Alsanor.Hex4
{
	public class RefillDropItems : Command
	{

		[Inject] public IDropping dropping { get; set; }
		[Inject] public IBoard board { get; set; }
		[Inject] public ILevel level { get; set; }
		[Inject] public IRound round { get; set; }
		[Inject] public IObjectives objectives { get; set; }
		[Inject] public IItemFactory itemFactor { get; set; }
		[Inject] public IItemHelper itemHelper { get; set; }

		private static ItemTypeId[] _dropItemTypes = new ItemTypeId[]{
			ItemTypeId.Drop1,
			ItemTypeId.Drop2,
			ItemTypeId.Drop3
		};

		private IList<int> _enterFields;

		public override void Execute()
		{
			if (!dropping.shouldSpawn) {
				return;
			}
			if (_enterFields != null) {
				_enterFields.Clear();
			}
			_enterFields = itemHelper.GetIndices(ItemTypeId.EnterField);
			if (_enterFields.Count == 0) {
				return;
			}

			IList<ItemTypeId> validTypes = new List<ItemTypeId>();
			for (int i = 0; i < _dropItemTypes.Length; ++i) {
				ItemTypeId type = _dropItemTypes[i];
				if (level.typeWinningConditions.ContainsKey(type) && level.typeWinningConditions[type] + round.GetExtraWinningCondition(type) > objectives.GetTypeCount(type) && itemHelper.AmountOnBoard(type)==0) {
					validTypes.Add(type);
				}
			}

			if (validTypes.Count > 0) {
				Entity itemToReplace = GetItemToReplace();
				if (itemToReplace != null) {
					ItemTypeId randomType = validTypes.Random();
					BoardPosition pos = itemToReplace.GetComponent<BoardPosition>(CId.BoardPosition);
					// Moving is read before InitDroppingItem and added back afterwards, so the
					// replaced entity keeps the movement data it had.
					Moving moving = itemToReplace.GetComponent<Moving>(CId.Moving);
					itemFactor.InitDroppingItem(itemToReplace, pos.index, randomType);
					itemToReplace.AddComponent<Moving>(CId.Moving, moving);
					ItemEvents itemEvent = itemToReplace.EnsureComponent<ItemEvents> (CId.ItemEvents);
					itemEvent.events.Add (new ItemEvents.Event{ id= ItemEventId.Spawning});
					// The flag is cleared only after a successful replacement; otherwise the next
					// Execute tries again.
					dropping.shouldSpawn = false;
				} else {
					Log.Info ("Could not find item to be replace with droppable");
				}
			}
		}

		private Entity GetItemToReplace()
		{
			Entity result = null;
			List<Entity> candidates = new List<Entity>();
			for (int i = 0, count = _enterFields.Count; i < count; ++i) {
				int enterFieldIndex = _enterFields [i];

				if (itemHelper.IsBlocked (enterFieldIndex)) {
					continue;
				}

				Entity item = board.GetItemAt(LayerId.Items, enterFieldIndex);
				// Only items with a board position qualify; enter fields whose item lacks one are
				// skipped.
				if (item.HasComponent (CId.BoardPosition)) {
					candidates.Add (item);
				}
				
			}
			if (candidates.Count > 0) {
				result = candidates.Random ();
			}
			return result;
		}
	}
}
