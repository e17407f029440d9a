/*
 * Strange signal carrying an entity, an int, a float and a bool.
 */
using Entitas;
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{

	public class MoveItemToSignal : Signal<Entity, int, float, bool>
	{
	}
}
