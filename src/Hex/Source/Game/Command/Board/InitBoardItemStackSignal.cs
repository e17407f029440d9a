/*
 * Signal carrying a board index, its new layer-to-entity stack and an animate-in flag.
 */
using System.Collections.Generic;
using strange.extensions.signal.impl;
using Entitas;

namespace Alsanor.Hex4
{
	public class InitBoardItemStackSignal : Signal<int, IDictionary<LayerId, Entity>, bool>
	{
	}
}
