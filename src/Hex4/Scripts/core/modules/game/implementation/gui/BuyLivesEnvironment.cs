/*
 * Holds one settable completeHandler action with no arguments, null until assigned.
 */
using System;

namespace Alsanor.Hex4
{
	public class BuyLivesEnvironment : IBuyLivesEnvironment
	{
		public BuyLivesEnvironment ()
		{
		}

		public Action completeHandler {
			get;
			set;
		}
	}
}
