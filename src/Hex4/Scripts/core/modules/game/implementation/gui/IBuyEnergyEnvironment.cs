/*
 * Holds the callback that runs when an energy purchase is complete.
 */
using System;

namespace Alsanor.Hex4
{
	public interface IBuyEnergyEnvironment
	{
		Action completeHandler { get; set; }
	}
}
