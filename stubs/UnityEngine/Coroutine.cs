// Stand-in for UnityEngine's Coroutine (Unity engine not available here).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	// A running coroutine (MonoBehaviour.StartCoroutine); a coroutine yielding it waits until it ends.
	// PlayerLoop steps it: see PlayerLoop.Step.
	public sealed class Coroutine : YieldInstruction
	{
		internal enum Wait { Running, Frame, Seconds, FixedUpdate, EndOfFrame, Coroutine }

		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Routine;
		internal string m_MethodName;
		// The routine and, above it, the IEnumerators it yielded that are running inside it.
		internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal bool m_Done;
		internal Wait m_Wait;
		internal int m_Frame;
		internal double m_Time;
		internal Coroutine m_WaitingOn;
		internal List<Coroutine> m_Waiters;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			m_Owner = owner;
			m_Routine = routine;
			m_MethodName = methodName;
			m_Stack.Push(routine);
		}
	}
}
