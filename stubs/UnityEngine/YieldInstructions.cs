// Stand-in for UnityEngine's yield instructions (Unity engine not available here).
namespace UnityEngine
{
	// What a coroutine yields to wait; PlayerLoop resumes it.
	public class YieldInstruction
	{
	}

	// Resumes after that many seconds of game time (Time.time), at the earliest on the next frame.
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;

		public WaitForSeconds(float seconds)
		{
			m_Seconds = seconds;
		}
	}

	// Resumes later in the same frame, after LateUpdate.
	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	// Resumes on the next frame, after FixedUpdate (one fixed step per frame here).
	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}
}
