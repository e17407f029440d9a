/*
 * All theme entries, found by level or id, with totals of event and normal books.
 */
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public interface IThemeLevelList : IUpdateable
	{
		List<IThemeLevel> themeLevels { get; }
		IThemeLevel getThemeByLevel(int level);
		IThemeLevel getThemeByID(int id);
		int GetTotalEventBooks();
		int GetTotalNormalBooks();
	}
}
