/*
 * Holds the callback that runs when a coin purchase is complete.
 */
using System;

namespace Alsanor.Hex4
{
	public interface IBuyCoinEnvironment
	{
		Action completeHandler { get; set; }
	}
}
