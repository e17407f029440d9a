/*
 * Holds the callback that runs when a currency purchase ends, given a bool.
 */
using System;

namespace Alsanor.Hex4
{
	public interface IBuyCurrencyEnvironment
	{
		Action<bool> completeHandler { get; set; }
	}
}
