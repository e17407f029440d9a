/*
 * Declares a signal carrying a boost type and an int value.
 */
namespace Alsanor.Hex4
{
	public class SpeedUpBoostRefillSignal : strange.extensions.signal.impl.Signal<BoostType, int>
	{
	}
}
