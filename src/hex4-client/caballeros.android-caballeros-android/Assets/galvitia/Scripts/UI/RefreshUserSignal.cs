/*
 * Signal dispatched with a ReturnValue<bool> payload.
 */
namespace Alsanor.Hex4
{
	public class RefreshUserSignal: strange.extensions.signal.impl.Signal<ReturnValue<bool>>
	{
	}
}
