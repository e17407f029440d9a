// Stand-in for the logging of Wooget's SDK (Wooget's SDK is not served by any registry here).
using System;

namespace Wooget.Alsanor.SDK.Logging
{
	// The SDK's log tells its listeners what the SDK does; there is no SDK here, so it tells nothing.
	public static class Log
	{
		public static event Action<string> OnLog;
	}
}
