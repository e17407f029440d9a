/*
 * Looks up skills by id and applies activity config updates.
 */
namespace Alsanor.Hex4
{
	public interface ISkillDic : IUpdateable
	{
		ILocalizationService localizationService { get; set; }
		ISkill getSkillByID(int id);
		void UpdateActivityConfig(IActivity activity);
	}
}
