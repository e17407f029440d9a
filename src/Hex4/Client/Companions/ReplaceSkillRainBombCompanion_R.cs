/*
 * Skill that ignores the chosen cell and replaces the Items-layer entities returned by
 * FindRandomItemWithComponent with newly initialised "r" items that fly in from GetMoveStartIndex.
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
    public class ReplaceSkillRainBombCompanion_R : SkillPlaceSpecialCompanion
    {
        protected override void AddSpecial(int index_)
        {
            InitSpecial(null, 0);
            // skillType is set after InitSpecial has run; InitSpecial does not read it.
            skillType = CompanionTypeId.S_ReplaceRainBomb_R;
        }
        protected override void InitSpecial(Entity item_, int index_)
        {
            Dictionary<int, Entity> toFlyEntities = board.FindRandomItemWithComponent(LayerId.Items, 1);

            int toFlyIndex = 0;
            foreach (var key in toFlyEntities.Keys)
            {
                toFlyIndex = key;
               
                Entity replacedItem = RemoveItem(toFlyIndex);
                initItem.Dispatch(replacedItem, "r", GetMoveStartIndex(), new InitItemOptionsVO { initFromLevelData = false });
                replacedItem.AddComponent(CId.Companion_Skill_Add);

                // All replaced cells pass 0 to GetMoveDelay, so none are staggered.
                AddMoveAnimation(replacedItem, toFlyIndex, GetMoveDelay(0));
            }
        }
    }
}
