using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
	/// <summary>
	/// Restarting a level causes the following events to occur:
	/// - log restart event, with reason (loss, purchase, error)
	/// - if the reason is loss, decrease lives count
	/// - hide the ad screen
	/// - remove the game and spawn again.
	/// Note: if the reason is purchase, this is handled in <see cref="BuyItem"/>.
	/// </summary>
	public class RestartLevelSignal : Signal<string>
	{
	}
}
