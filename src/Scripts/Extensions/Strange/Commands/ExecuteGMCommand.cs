/*
 * Declares a signal with no payload for executing GM commands.
 */
namespace Alsanor.Hex4
{
	public class ExecuteGMCommandSignal : strange.extensions.signal.impl.Signal{}
}
