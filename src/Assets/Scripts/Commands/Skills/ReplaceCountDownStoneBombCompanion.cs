/*
 * Turns the chosen cell and a number of other normal gems into count-down stone bombs that start
 * at the companion's move start index and move to their cells.
 */
using System.Collections.Generic;
using Entitas;

namespace Alsanor.Hex4
{
	public class ReplaceCountDownStoneBombCompanion : SkillPlaceSpecialCompanion
	{
		/// <summary>
		/// No item is passed, because InitSpecial picks its own targets.
		/// </summary>
		protected override void AddSpecial (int index)
		{
			InitSpecial (null, index);
			skillType = CompanionTypeId.S_ReplaceCountDonwStoneBomb;
		}
		protected override void InitSpecial (Entity item, int index)
		{
			var skill = skillDic.getSkillByID (companion.skillID);
			// param_1 sets how many extra gems are picked, param_3 sets the count-down maximum and
			// param_2 sets the gem color count passed to each bomb.
			var replaceCountDownStoneBombMapCount = skill.param_1;
			var countDownCountMax = skill.param_3;
			var gemColorCount = skill.param_2;
			var entities = board.FindItemsWithComponent (LayerId.Items, CId.ItemColor);

			// find all normal gems on board
			int i = 0;
			var allIndices = new List<int> ();
			GetNormalGems (entities, allIndices);

			var hitIndices = new List<int> ();
			hitIndices.Add (index);
			AddFlyIndices (allIndices, hitIndices, replaceCountDownStoneBombMapCount);
			i = 0;
			for (i = 0; i < hitIndices.Count; i++) {
				var tmpIndex = hitIndices [i];
				Entity newItem = null;
				newItem = RemoveItem (tmpIndex);
				itemFactory.InitCountDownStoneBomb (newItem, GetMoveStartIndex (), countDownCountMax, gemColorCount);
				newItem.AddComponent (CId.Companion_Skill_Add);
				// Each bomb's move delay comes from its position i in the list.
				AddMoveAnimation (newItem, tmpIndex, GetMoveDelay (i));
			}
		}
		/// <summary>
		/// Enters the boost animation phase instead of running the inherited behavior.
		/// </summary>
		protected override void EnterHandleItemsPhase ()
		{
			phases.Enter (PhaseType.RenderBoostAnimation);
		}
	}
}
