/*
 * Carries what InitItem is injected with: the entity, the item's type code, its board index and
 * the options.
 */
using Entitas;
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
	public class InitItemSignal : Signal<Entity, string, int, InitItemOptionsVO> {}
}
