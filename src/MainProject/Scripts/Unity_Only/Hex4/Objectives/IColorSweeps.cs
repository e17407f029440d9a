/*
 * Color sweep state: colors set by SetColors, sweep and color counts, cascades, an origin entity,
 * and next colors.
 */
using System.Collections.Generic;
using Entitas;

namespace Alsanor.Hex4
{
	public interface IColorSweeps
	{
		int sweepCount { get; }
		int colorCount { get; }
		int cascadeCount { get; set; }
		Entity origin { get; set; }
		void SetColors(IList<ColorId> colors);
		ColorId GetNextStartColor();
		ColorId GetNextSweepColor();
	}
}
