/*
 * Places a skill bomb: InitSpecial turns the given entity into a bomb and marks it Activated.
 */
namespace Alsanor.Hex4
{
	public class ActivateSkillBombCompanion : SkillPlaceSpecialCompanion
	{
		public ActivateSkillBombCompanion()
		{
		}

		protected override void InitSpecial(Entitas.Entity item, int index)
		{
			skillType = CompanionTypeId.S_ActivateBomb;
			itemFactory.InitSkillBombOne(item, index);
			item.AddComponent<Activated>(CId.Activated);
		}
	}
}
