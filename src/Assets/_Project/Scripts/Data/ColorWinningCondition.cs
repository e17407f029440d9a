/*
 * Pairs a list of colors with a required amount as plain settable data, with no logic.
 */
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public class ColorWinningCondition
	{
		public ColorWinningCondition ()
		{
		}
        public IList<ColorId> colors { get; set; }
        public int amount { get; set; }
	}
}
