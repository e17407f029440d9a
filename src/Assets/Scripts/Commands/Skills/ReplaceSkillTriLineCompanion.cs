/*
 * Replaces the item on the chosen cell with a new item of type key "Z". The new item starts at the
 * companion's move start index and moves to that cell.
 */
namespace Alsanor.Hex4
{
	public class ReplaceSkillTriLineCompanion : SkillPlaceSpecialCompanion
	{
		protected override void AddSpecial (int index)
		{
			var specialItem = board.GetItemAt(LayerId.Items, index);
			InitSpecial (specialItem, index);
		}
		protected override void InitSpecial (Entitas.Entity item, int index)
		{   
			skillType = CompanionTypeId.S_ReplaceTriLine;
			var newItem = RemoveItem (index);
			initItem.Dispatch (newItem, "Z", GetMoveStartIndex() ,  new InitItemOptionsVO() {initFromLevelData = false} );
			newItem.AddComponent (CId.Companion_Skill_Add);
			AddMoveAnimation (newItem, index, GetMoveDelay(0));
		}

	}
}
