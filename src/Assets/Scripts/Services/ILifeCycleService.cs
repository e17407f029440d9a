/*
 * Holds the signals for going to the background and for waking from it.
 */
namespace Alsanor.Hex4
{
	public interface ILifeCycleService
	{
		AwakeFromBackgroundSignal awakeFromBackgroundSignal { get; set; }
		GoToBackgroundSignal goToBackgroundSignal { get; set; }
	}
}
