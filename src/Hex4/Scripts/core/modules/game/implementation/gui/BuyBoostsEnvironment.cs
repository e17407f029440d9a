/*
 * Holds one settable completeHandler action with no arguments, null until assigned.
 */
using System;

namespace Alsanor.Hex4
{
	public class BuyBoostsEnvironment : IBuyBoostsEnvironment
	{
		public BuyBoostsEnvironment ()
		{
		}

		public Action completeHandler {
			get;
			set;
		}
	}
}
