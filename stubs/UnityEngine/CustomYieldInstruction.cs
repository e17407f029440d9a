// Stand-in for UnityEngine's CustomYieldInstruction (Unity engine not available here).
using System.Collections;

namespace UnityEngine
{
	// A coroutine yielding it waits, a frame at a time, while keepWaiting is true.
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }

		public object Current { get { return null; } }

		public bool MoveNext()
		{
			return keepWaiting;
		}

		public void Reset()
		{
		}
	}
}
