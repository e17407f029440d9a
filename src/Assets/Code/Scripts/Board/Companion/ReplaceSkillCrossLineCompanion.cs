/*
 * Replaces the item at the tapped cell with a freshly initialized ">" item, tags it as a companion
 * addition and animates it to that cell with the first move delay.
 */
using Entitas;

namespace Alsanor.Hex4
{
	public class ReplaceSkillCrossLineCompanion : SkillPlaceSpecialCompanion
	{
		public ReplaceSkillCrossLineCompanion ()
		{

		}

		/// <summary>
		/// Looks up the tapped item and passes it on, but InitSpecial works from the index alone.
		/// </summary>
		protected override void AddSpecial(int index)
		{
			var item = board.GetItemAt(LayerId.Items, index);
			InitSpecial (item, index);
		}

		protected override void InitSpecial (Entity item, int index)
		{
			skillType = CompanionTypeId.S_ReplaceCrossLine;
			// RemoveItem clears the cell and returns its entity, which initItem then rebuilds
			// under the ">" code; initFromLevelData is false.
			var associatedItem = RemoveItem (index);
			initItem.Dispatch (associatedItem, ">", GetMoveStartIndex(), new InitItemOptionsVO { initFromLevelData = false });
			associatedItem.AddComponent (CId.Companion_Skill_Add);
			AddMoveAnimation(associatedItem, index, GetMoveDelay(0));
		}
	}
}
