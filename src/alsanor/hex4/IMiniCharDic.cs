/*
 * Looks up mini characters by id, by a list of ids, or by level. It carries a localization
 * service.
 */
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public interface IMiniCharDic : IUpdateable
	{
		ILocalizationService localizationService { get; set; }
		IMiniChar getMiniCharByID(int id);
		List<IMiniChar> GetMiniCharsByID(List<int> ids);
		IMiniChar GetMiniCharByLevel(int level);
	}
}
