/*
 * Swaps the item at the chosen cell for a bomb: InitSpecial removes the entity there,
 * re-initializes it with "<" at the move start index, flags it Companion_Skill_Add and animates it
 * into the cell.
 */
using Alsanor.Utils;

namespace Alsanor.Hex4
{
	public class ReplaceSkillBombCompanion : SkillPlaceSpecialCompanion
	{
		public ReplaceSkillBombCompanion()
		{
		}

		protected override void AddSpecial(int index)
		{
			var oldItemEntity = board.GetItemAt(LayerId.Items, index );
			InitSpecial(oldItemEntity, index);
			skillType = CompanionTypeId.S_ReplaceBomb;
		}

		protected override void InitSpecial(Entitas.Entity item, int index)
		{
			var oldItemEntity = RemoveItem(index );
			
			initItem.Dispatch(oldItemEntity, "<", GetMoveStartIndex(), new InitItemOptionsVO{ initFromLevelData = false});
			oldItemEntity.AddComponent(CId.Companion_Skill_Add);
			AddMoveAnimation(oldItemEntity, index, GetMoveDelay(0));
		}
	}
}
