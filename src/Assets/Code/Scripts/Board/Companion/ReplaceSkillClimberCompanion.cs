/*
 * Converts the tapped item in place into a climber with a color from round.GetRandomColor(false),
 * and ensures it carries HelpClimber.
 */
using Entitas;

namespace Alsanor.Hex4
{
	public class ReplaceSkillClimberCompanion : SkillPlaceSpecialCompanion
	{
		public ReplaceSkillClimberCompanion ()
		{
		}

		protected override void InitSpecial (Entity item, int index)
		{
			skillType = CompanionTypeId.S_ReplaceCliber;
			ColorId colorIndex = round.GetRandomColor(false);
			itemFactory.InitClimber(item, index, colorIndex);
			// Ensure avoids adding a second HelpClimber if InitClimber already gave it one.
			item.EnsureComponent (CId.HelpClimber);
		}
	}
}
