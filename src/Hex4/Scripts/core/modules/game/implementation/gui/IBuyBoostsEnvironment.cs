/*
 * Holds the action BuyBoosts invokes once after a boost buy and then sets to null.
 */
using System;

namespace Alsanor.Hex4
{
	public interface IBuyBoostsEnvironment
	{
		Action completeHandler { get; set; }
	}
}
