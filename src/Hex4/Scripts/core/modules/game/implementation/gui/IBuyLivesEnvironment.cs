/*
 * Holds the callback that runs when a lives purchase is complete.
 */
using System;

namespace Alsanor.Hex4
{
	public interface IBuyLivesEnvironment
	{
		Action completeHandler { get; set; }
	}
}
