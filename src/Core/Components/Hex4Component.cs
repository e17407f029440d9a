/*
 * The common base of the game's Entitas components; it adds nothing to IComponent.
 */
using Entitas;

namespace Alsanor.Hex4
{
	public abstract class Hex4Component : IComponent
	{
	}
}
