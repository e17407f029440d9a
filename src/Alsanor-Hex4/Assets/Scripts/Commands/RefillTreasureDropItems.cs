/*
 * Places a treasure box drop at a random unblocked treasure enter field when the dropping state
 * requests one. Execute returns early when no request is pending, no treasure enter fields exist,
 * or any of the three treasure box drop types is already on the board, so this command never adds
 * a box while another is present. The chosen item is reinitialised through the item factory with a
 * box id and item type picked from the treasure spawn list for the current level. It keeps its
 * Moving data and gets a Spawning event.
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
    public class RefillTreasureDropItems : Command
    {
        [Inject]public IDropping dropping { get; set; }
        [Inject]public IBoard board { get; set; }
        [Inject]public ILevel level { get; set; }
        [Inject]public IRound round { get; set; }
        [Inject]public IObjectives objectives { get; set; }
        [Inject]public IItemFactory itemFactor { get; set; }
        [Inject]public IItemHelper itemHelper { get; set; }
        [Inject]public ILevelList levelList { get; set; }
        [Inject]public ISettings settings { get; set; }
        [Inject]public ITreasureSpawnList treasureSpawnList { get; set; }

        private IList<int> _enterFields;

        public override void Execute()
        {
            if (!dropping.shouldSpawnTreasure)
            {
                return;
            }
            if (_enterFields != null)
            {
                _enterFields.Clear();
            }

            // _enterFields must be filled here before GetItemToReplace reads it.
            _enterFields = itemHelper.GetIndices(ItemTypeId.TreasureEnterField);
            if (_enterFields.Count == 0)
            {
                return;
            }

            if (itemHelper.AmountOnBoard(ItemTypeId.TreasureBoxDrop1)>0 || itemHelper.AmountOnBoard(ItemTypeId.TreasureBoxDrop2)>0 || itemHelper.AmountOnBoard(ItemTypeId.TreasureBoxDrop3)>0)
            {
                return;
            }

            Entity itemToReplace = GetItemToReplace();
            if (itemToReplace != null)
            {
                // GetBoxIndex receives the level index plus one, while GetBoxID receives it
                // unchanged; the same box index also selects the item type from
                // treasureItemTypeID.
                int randomBoxIndex = treasureSpawnList.GetBoxIndex(levelList.currentLevelIndex+1);
				int randomBoxId = TreasureBoxConstants.GetBoxID(levelList.currentLevelIndex,randomBoxIndex);
                ItemTypeId randomType = TreasureBoxConstants.treasureItemTypeID[randomBoxIndex];
                BoardPosition pos = itemToReplace.GetComponent<BoardPosition>(CId.BoardPosition);
                Moving moving = itemToReplace.GetComponent<Moving>(CId.Moving);
				Entity treasure = board.GetItemAt (LayerId.Fields, pos.index);
				TreasureBox treasureBox = treasure.GetComponent<TreasureBox> (CId.TreasrureBoxID);
                itemFactor.InitTreasureBoxDroppingItem(itemToReplace, pos.index, randomBoxId, randomType);
                itemToReplace.AddComponent<Moving>(CId.Moving, moving);
                ItemEvents itemEvent = itemToReplace.EnsureComponent<ItemEvents>(CId.ItemEvents);
                itemEvent.events.Add(new ItemEvents.Event { id = ItemEventId.Spawning });
                // Cleared only on success; if no item is found the request stays pending and
                // nothing is logged.
                dropping.shouldSpawnTreasure = false;
            }
        }

        private Entity GetItemToReplace()
        {
            Entity result = null;
            List<Entity> candidates = new List<Entity>();
            for (int i = 0, count = _enterFields.Count; i < count; ++i)
            {
                int enterFieldIndex = _enterFields[i];

                if (itemHelper.IsBlocked(enterFieldIndex))
                {
                    continue;
                }

                Entity item = board.GetItemAt(LayerId.Items, enterFieldIndex);
                // An enter field is a candidate only when it is not blocked and its item has a
                // board position.
                if (item.HasComponent(CId.BoardPosition))
                {
                    candidates.Add(item);
                }

            }
            if (candidates.Count > 0)
            {
                result = candidates.Random();
            }
            return result;
        }
    }
}
