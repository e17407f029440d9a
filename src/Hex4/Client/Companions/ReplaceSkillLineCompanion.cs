/*
 * Skill that swaps the item at the chosen cell for a newly initialised "s" item marked
 * Companion_Skill_Add, which flies from GetMoveStartIndex to that cell. AddSpecial passes the cell
 * straight to InitSpecial with no extra check.
 */
using strange.extensions.context.api;
using strange.extensions.injector.api;
using strange.extensions.signal.impl;
using strange.extensions.command.api;
using strange.extensions.command.impl;
using Alsanor.Foundation.Json;

using Alsanor.Utils;


using Entitas;



namespace Alsanor.Hex4
{   
    public class ReplaceSkillLineCompanion : SkillPlaceSpecialCompanion
    {
        protected override void AddSpecial(int index)
        {
            Entity item = board.GetItemAt(LayerId.Items, index);
            InitSpecial(item, index);
                        
        }

        protected override void InitSpecial(Entity item, int index)
        {
            skillType = CompanionTypeId.S_ReplaceLine;

            Entity replacedItem = RemoveItem(index);
            // The entity returned by RemoveItem is reused for the new item.
            initItem.Dispatch(replacedItem, "s", GetMoveStartIndex(), new InitItemOptionsVO { initFromLevelData = false });

            replacedItem.AddComponent(CId.Companion_Skill_Add);

            AddMoveAnimation(replacedItem,index, GetMoveDelay(0));
        }
    }
}
