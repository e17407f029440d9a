using System;

namespace Promises
{
	/// <summary>Runs actions on the main thread, in a later frame (through Loom), whatever thread hands
	/// them over. Init, on the main thread at start-up, makes the object that runs them.</summary>
	public static class MainThreadDispatcher
	{
		public static void Init()
		{
			// The action itself does nothing; queuing it is all Init needs.
			Alsanor.Hex4.Loom.QueueOnMainThread(delegate { });
		}

		public static void Dispatch(Action action)
		{
			Alsanor.Hex4.Loom.QueueOnMainThread(action);
		}
	}
}
