using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
	/// <summary>
	/// Triggered when the user gives up playing the level.
	/// </summary>
	public class HandleGiveUpSignal : Signal
	{
	}
}
