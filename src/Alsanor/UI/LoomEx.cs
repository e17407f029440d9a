using System;

namespace Alsanor.UI
{
	/// <summary>The UI's way to run an action on the main thread after a delay: through the Loom.</summary>
	public static class LoomEx
	{
		public static void QueueOnMainThread(Action action, float delaySeconds)
		{
			Alsanor.Hex4.Loom.QueueOnMainThread(action, delaySeconds);
		}
	}
}
