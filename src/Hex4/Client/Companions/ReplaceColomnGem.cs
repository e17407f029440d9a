/*
 * Skill that replaces the whole column through the chosen cell with new Color4 gems.
 * CanPlaceSpecial and AddSpecial apply the same test: the cell must not be stop-destroying, and
 * its Items-layer entity must be colored and not a Key. AddSpecial gathers the column by walking
 * north and south from the cell. InitSpecial then recycles each passing entity into a gem that
 * flies in from GetMoveStartIndex.
 */
using System.Collections.Generic;
using strange.extensions.context.api;
using strange.extensions.injector.api;
using strange.extensions.signal.impl;
using strange.extensions.command.api;
using strange.extensions.command.impl;
using Alsanor.Foundation.Json;

using Alsanor.Utils;


using Entitas;
using UnityEngine;

namespace Alsanor.Hex4
{   
    public class ReplaceColomnGemCompanion : SkillPlaceSpecialCompanion
    {
        protected override bool CanPlaceSpecial(int index)
        {
            Entity item = board.GetItemAt(LayerId.Items, index);
            Entity cover = board.GetItemAt(LayerId.Covers, index);

            if (!itemHelper.IsStopDestroying(index)
                && item.HasComponent(CId.ItemColor)
                && (!item.HasComponent(CId.Key)))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        protected override void AddSpecial(int _index)
        {
            Entity item = null;
            Entity cover = null;
            int index = 0;
                
            // The dictionary keys act as a set, so the start cell, which both walks reach, is
            // handled once; the direction values are not read here.
            Dictionary<int, int> dir_indices = new Dictionary<int, int>();
            CollectInDirection(_index, BoardNeighbors.NORTH, dir_indices);
            CollectInDirection(_index, BoardNeighbors.SOUTH, dir_indices);     
  
            List<int> indices = new List<int>(dir_indices.Keys);
            for (int i = 0; i < indices.Count; i++) {
                index = indices[i];
  
                item = board.GetItemAt(LayerId.Items, index);
                cover = board.GetItemAt(LayerId.Covers, index);

                if (!itemHelper.IsStopDestroying(index)
                    && item.HasComponent(CId.ItemColor)
                    && (!item.HasComponent(CId.Key)))
                {
                    InitSpecial(item, index);
                }
            }
        }

        private void CollectInDirection(int start, int direction, Dictionary<int,int> dir_indices) {
            // Follows GetNeighborIndex until it returns a negative index, recording the first
            // direction from which each cell was reached.
            int i_idx = start;
            while (i_idx >= 0) {
                if (!dir_indices.ContainsKey(i_idx)) {
                    dir_indices[i_idx] = direction;
                }
                i_idx = board.GetNeighborIndex(i_idx, direction);
            } 
        }

        protected override void InitSpecial(Entity item, int index)
        {
            skillType = CompanionTypeId.S_ReplaceColumnBlueGem;

            // The entity returned by RemoveItem is reused as the new gem.
            Entity replacedItem = RemoveItem(index);
            itemFactory.InitNormalGem(replacedItem, GetMoveStartIndex(), ColorId.Color4);
            replacedItem.AddComponent(CId.Companion_Skill_Add);

            AddMoveAnimation(replacedItem, index, GetMoveDelay(0));
        }
    }
}
