/*
 * Skill that replaces the chosen cell and its neighbors with new Color5 gems. CanPlaceSpecial and
 * AddSpecial use the same test: not stop-destroying, colored, and not a Key. Each eligible cell is
 * recycled through RemoveItem into a gem that flies in from GetMoveStartIndex with the same delay.
 */
using System;
using System.Linq;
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
    public class ReplaceRoundGemCompanion : SkillPlaceSpecialCompanion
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

            var nei_idx = board.GetNeighborIndices(_index);

            // The center cell is appended unless GetNeighborIndices already returned it, so it is
            // processed exactly once.
            if(!nei_idx.Contains(_index)) {
              nei_idx.Add(_index);
            }

            for(int n = 0; n < nei_idx.Count; n++) {
                index = nei_idx[n];

                item = board.GetItemAt(LayerId.Items, index);
                cover = board.GetItemAt(LayerId.Covers, index);

                if (!itemHelper.IsStopDestroying(index)
                    && item.HasComponent(CId.ItemColor)
                    && (!item.HasComponent(CId.Key)))
                    
                {
                    // Cells that fail the test, such as stop-destroying ones or items without
                    // ItemColor, keep their current item.
                    InitSpecial(item, index);
                }
            }
        }

        protected override void InitSpecial(Entity item, int index)
        {
            skillType = CompanionTypeId.S_ReplaceRoundBlueGem;

            Entity replacedItem = RemoveItem(index);
            itemFactory.InitNormalGem(replacedItem, GetMoveStartIndex(), ColorId.Color5);
            replacedItem.AddComponent(CId.Companion_Skill_Add);

            AddMoveAnimation(replacedItem, index, GetMoveDelay(0));
        }
    }
}
