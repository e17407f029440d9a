/*
 * Replaces the tapped item with a freshly initialized "/" item and sets its explosion amount to 2.
 * It then tags the item as a companion addition and animates it into the cell.
 */
using Entitas;

namespace Alsanor.Hex4
{
	public class ReplaceSkillDoubleBombCompanion : SkillPlaceSpecialCompanion
	{
		public ReplaceSkillDoubleBombCompanion ()
		{
		}

		/// <summary>
		/// Passes the tapped item along, though InitSpecial only uses the index.
		/// </summary>
		protected override void AddSpecial(int index)
		{
			var item = board.GetItemAt(LayerId.Items, index);
			InitSpecial (item, index);
		}

		protected override void InitSpecial (Entity item, int index)
		{
			skillType = CompanionTypeId.S_ReplaceDoubleBomb;
			var associatedItem = RemoveItem (index);
			initItem.Dispatch (associatedItem, "/", GetMoveStartIndex(), new InitItemOptionsVO { initFromLevelData = false });
			// Assumes the "/" initialization added an Exploding component; the result is used
			// without a null check.
			var exploding = associatedItem.GetComponent<Exploding> (CId.Exploding);
			exploding.amount = 2;
			associatedItem.AddComponent (CId.Companion_Skill_Add);
			AddMoveAnimation(associatedItem, index, GetMoveDelay(0));
		}
	}
}
