/*
 * Replaces the item on the chosen cell with a new item of type key "S" that starts at the move
 * start index and moves to that cell.
 */
namespace Alsanor.Hex4
{
	public class ReplaceStarDroidCompanion : SkillPlaceSpecialCompanion
	{
		protected override void AddSpecial (int index)
		{
			var specialItem = board.GetItemAt(LayerId.Items, index);
			InitSpecial (specialItem, index);
			// This runs after InitSpecial, so it overwrites the StarDroid type that InitSpecial
			// set.
			skillType = CompanionTypeId.S_ReplaceStarDroid;
		}
		protected  override void InitSpecial (Entitas.Entity item_, int index)
		{
			skillType = CompanionTypeId.StarDroid;
			var newItem = RemoveItem (index);
			initItem.Dispatch (newItem, "S", GetMoveStartIndex() ,  new InitItemOptionsVO() {initFromLevelData = false} );
			newItem.AddComponent (CId.Companion_Skill_Add);
			AddMoveAnimation (newItem, index, GetMoveDelay(0));
		}
	}
}
