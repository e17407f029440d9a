/*
 * Skill that turns gems at chosen board cells into pumpkin boxes. The chosen cell is ignored,
 * because AddSpecial calls InitSpecial with null and 0. InitSpecial reads param_1 as the count and
 * param_3 as the spawn set name, then collects colored Items-layer entities and narrows them with
 * GetNormalGems and AddFlyIndices. Each selected cell is recycled into a pumpkin box that flies in
 * from GetMoveStartIndex.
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
    public class ReplaceSkillPumpkinBoxCompanion_R : SkillPlaceSpecialCompanion
    {
        [Inject]
        public IColors colors {get;set;}

        protected override void AddSpecial(int index)
        {
            InitSpecial(null, 0);
            skillType = CompanionTypeId.S_ReplacePumpkinBox;
        }

        protected override void InitSpecial(Entity item, int index)
        {
            ISkill skill = skillDic.getSkillByID(companion.skillID);
            int count = skill.param_1;
            string setName = skill.param_3;

            var normalGemIndices = board.FindItemsWithComponent(LayerId.Items, CId.ItemColor);
            var normalIndices = new List<int>();

            GetNormalGems(normalGemIndices, normalIndices);

            var flyItemIndices = new List<int>();
            AddFlyIndices(normalIndices, flyItemIndices, count);

            int flyItemIndex = 0;

            for(int i = 0; i < flyItemIndices.Count; i++)
            {
                flyItemIndex = flyItemIndices[i];
                
                Entity replacedItem = board.GetItemAt(LayerId.Items, flyItemIndex);

                replacedItem = RemoveItem(flyItemIndex);

                itemFactory.InitPumpkinBox(replacedItem, GetMoveStartIndex(), setName);
                replacedItem.AddComponent(CId.Companion_Skill_Add);
                SpawnSet spawnset = replacedItem.AddComponent<SpawnSet>(CId.SpawnSet);
                spawnset.spawnSetName = setName;
            
                // Each box passes its position i to GetMoveDelay, unlike the single-cell skills,
                // which pass 0.
                AddMoveAnimation(replacedItem, flyItemIndex, GetMoveDelay(i));
            }
        }

        /// <summary>
        /// Overrides the phase entered afterwards with RenderBoostAnimation.
        /// </summary>
        protected override void EnterHandleItemsPhase()
        {
            phases.Enter(PhaseType.RenderBoostAnimation);
        }
    }
}
