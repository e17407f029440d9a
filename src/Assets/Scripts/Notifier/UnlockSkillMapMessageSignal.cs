using UnityEngine;
using strange.extensions.signal.impl;
using Alsanor.Hex4;

namespace Alsanor.Hex4
{
	/// <summary>
	/// Carries a single int.
	/// </summary>
	public class UnlockLevelSignal : Signal<int>
    {
    }

	/// <summary>
	/// Show waiting view when waiting for network request
	/// </summary>
	public class ShowWaitNetworkSignal : Signal
	{
	}

	/// <summary>
	/// Carries two strings.
	/// </summary>
	public class ShowMessageSignal : Signal<string, string>
	{
	}
}
