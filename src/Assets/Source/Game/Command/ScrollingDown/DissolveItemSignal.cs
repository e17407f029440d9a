/*
 * Strange signal that hands a single Entity to each of its listeners.
 */
using strange.extensions.signal.impl;
using Entitas;

namespace Alsanor.Hex4
{
	public class DissolveItemSignal : Signal<Entity>
	{
	}
}
