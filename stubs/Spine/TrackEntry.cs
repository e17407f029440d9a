// Stand-in for Spine's TrackEntry (Spine is not served by any registry here).
namespace Spine
{
	// One animation on a track of an AnimationState.
	public class TrackEntry
	{
		// The length of every animation: there is no skeleton data here.
		internal const float Duration = 1f;

		internal readonly string m_Name;
		internal readonly bool m_Loop;
		internal float m_Time;
		internal float m_Delay;
		internal TrackEntry m_Next;

		internal TrackEntry(string name, bool loop)
		{
			m_Name = name;
			m_Loop = loop;
		}

		// When the animation reaches its end, in seconds from its start.
		public float EndTime { get { return Duration; } }
	}
}
