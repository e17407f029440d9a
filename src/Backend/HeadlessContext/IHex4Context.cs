/*
 * Adds StartSync, which Hex4Context uses to dispatch its sync init commands, to Strange's
 * IContext.
 */
using strange.extensions.context.api;

namespace Alsanor.Hex4
{
	public interface IHex4Context : IContext
	{
		void StartSync();
	}
}
