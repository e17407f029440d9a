/*
 * A theme entry: id, name key and settable name, start level, order, star count, visibility and
 * its mini ids.
 */
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public interface IThemeLevel : IUpdateable
	{
		int themeID { get; }
		string themeName_key { get; }
		string themeName { get; set; }
		int start_level { get; }
		int order { get; }
		int star { get; }
		bool isVisible { get; }
		List<int> miniID { get; }
	}
}
