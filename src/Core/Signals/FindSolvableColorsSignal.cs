/*
 * Signal carrying a colour-to-positions map to fill and a blocked-items flag.
 */
using System.Collections.Generic;
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{

	public class FindSolvableColorsSignal : Signal<IDictionary<ColorId, IList<int>>, bool>
	{
	}
}
