/*
 * Holds a list of base signals, created empty in the constructor; only this class can replace the
 * list.
 */
using System.Collections.Generic;
using strange.extensions.signal.impl;
using strange.extensions.context.api;

namespace Alsanor.Hex4
{
	public class CrossContextSignalCache : ICrossContextSignalCache
	{
		public CrossContextSignalCache()
		{
			signals = new List<BaseSignal>();
		}

		public IList<BaseSignal> signals { get;  private set; }
	}
}
