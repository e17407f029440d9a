/*
 * Converts the tapped item in place into a skill bomb built by InitSkillDDBomb, marks it Activated
 * and records S_ActivateDDBomb as the skill type.
 */
using Entitas;

namespace Alsanor.Hex4
{
	public class ActivateSkillDDBombCompanion : SkillPlaceSpecialCompanion
	{
		public ActivateSkillDDBombCompanion ()
		{
		}

		protected override void InitSpecial (Entity item, int index)
		{
			skillType = CompanionTypeId.S_ActivateDDBomb;
			itemFactory.InitSkillDDBomb (item, index);
			item.AddComponent<Activated> (CId.Activated);
		}

	}
}
