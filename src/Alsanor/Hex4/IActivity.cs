/*
 * A server activity: FirstCoinMultiple and FreeBuffActivity read its arg and treat it as running
 * from start_time to over_time.
 */
using System;

namespace Alsanor.Hex4
{
	public interface IActivity : IUpdateable
	{
		// an ActivityType
		int type { get; }
		string arg { get; }
		DateTime start_time { get; }
		DateTime over_time { get; }
		string minVer { get; }
		int usable { get; }
	}
}
