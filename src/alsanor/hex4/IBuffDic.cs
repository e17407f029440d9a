/*
 * Looks up buffs by id and carries a localization service.
 */
namespace Alsanor.Hex4
{
	public interface IBuffDic : IUpdateable
	{
		ILocalizationService localizationService { get; set; }
		IBuff getBuffById(int id);
	}
}
