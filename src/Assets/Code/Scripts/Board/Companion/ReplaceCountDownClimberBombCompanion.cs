/*
 * Turns the tapped gem and a number of other normal gems into countdown climber bombs. The count
 * comes from param_1, the type from param_3 and the move value from param_2. The tapped cell is
 * converted first and the rest follow with staggered move animations. The companion then enters
 * the boost animation phase.
 */
using System.Collections.Generic;
using Entitas;

namespace Alsanor.Hex4
{
	public class ReplaceCountDownClimberBombCompanion : SkillPlaceSpecialCompanion
	{
		public ReplaceCountDownClimberBombCompanion ()
		{
		}

		/// <summary>
		/// Unlike the companions that pass 0, this passes the real tapped index, which InitSpecial
		/// puts at the head of the list.
		/// </summary>
		protected override void AddSpecial (int index)
		{
			InitSpecial (null, index);
			skillType = CompanionTypeId.S_ReplaceCountDownClimberBomb;
		}

	protected override void InitSpecial (Entity item, int index)
	{
		ISkill companionSkill = skillDic.getSkillByID(companion.skillID);
		int count = companionSkill.param_1;
		var type = companionSkill.param_3;
		var move = companionSkill.param_2;

		var items = board.FindItemsWithComponent (LayerId.Items, CId.ItemColor);
		List<int> indices = new List<int> ();
		GetNormalGems (items, indices);
		List<int> returnedindices = new List<int> ();
		// The tapped index is seeded first, so it takes GetMoveDelay(0) and moves before the gems
		// that AddFlyIndices adds.
		returnedindices.Add (index);
		AddFlyIndices (indices, returnedindices, count);

		int fromIndex = 0;

		for (int i = 0; i < returnedindices.Count; i++) {
			fromIndex = returnedindices [i];

			Entity itemAffected = null;
			itemAffected = RemoveItem (fromIndex);
			// Every converted entity gets the same type and move value from the skill.
			itemFactory.InitCountdownClimberBomb (itemAffected, GetMoveStartIndex (), type, move);
			itemAffected.AddComponent (CId.Companion_Skill_Add);
			AddMoveAnimation (itemAffected, fromIndex, GetMoveDelay (i));
		}
	}
	/// <summary>
	/// Goes to boost-animation rendering before the items are handled.
	/// </summary>
	protected override void EnterHandleItemsPhase()
	{
		phases.Enter(PhaseType.RenderBoostAnimation);
	}
}

}
