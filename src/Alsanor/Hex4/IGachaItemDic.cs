/*
 * Gacha items grouped by theme id: finds one by id, by percent or as the theme's first, lists a
 * theme's items or ids, draws a random percent or random ids excluding some, and maps an id to its
 * theme.
 */
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public interface IGachaItemDic : IUpdateable
	{
		IGachaItem GetGachaItemByID(int themeID, int id);
		IGachaItem GetGachItemByPercent(int themeID, int percent);
		IGachaItem GetFirstGachItem(int themeID);
		List<int> GetGachaItemIDsByPoolID(int themeID);
		int GetRandomPercent();
		List<IGachaItem> GetGachaItemsByPoolID(int themeID);
		List<int> GetGachaRandomItemsExclude(int themeID, List<int> excludeItems);
		int GetThemeIDByID(int id);
	}
}
