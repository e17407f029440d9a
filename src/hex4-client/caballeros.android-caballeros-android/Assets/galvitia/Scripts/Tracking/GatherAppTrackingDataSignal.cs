/*
 * Signal that carries an AppTrackingData payload to its listeners.
 */
namespace Alsanor.Hex4
{
	public class GatherAppTrackingDataSignal : strange.extensions.signal.impl.Signal<AppTrackingData>
	{
	}
}
