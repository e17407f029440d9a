/*
 * Signal carrying an entity list; CheckSwapping dispatches it with a fresh, empty list on each
 * accepted swap.
 */
using strange.extensions.signal.impl;
using Entitas;
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public class HandleDroppingSignal: Signal<IList<Entity>>
	{
	}
}
