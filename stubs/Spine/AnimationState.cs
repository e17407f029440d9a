// Stand-in for Spine's AnimationState (Spine is not served by any registry here).
using System.Collections.Generic;

namespace Spine
{
	// The animations playing on a skeleton, a queue per track, as spine-csharp 3.x runs them. There is
	// no skeleton data here: every animation lasts TrackEntry.Duration (1 s). SkeletonAnimation advances
	// the state each frame; an entry ends (End is raised) when the next queued entry starts, when it is
	// replaced or cleared, or when a non-looping entry with nothing queued after it reaches its end.
	public class AnimationState
	{
		public delegate void StartEndDelegate(AnimationState state, int trackIndex);

		public event StartEndDelegate End;

		readonly List<TrackEntry> m_Tracks = new List<TrackEntry>();
		float m_TimeScale = 1f;

		public float TimeScale { get { return m_TimeScale; } set { m_TimeScale = value; } }

		// Plays the animation on the track at once, ending what played there.
		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
		{
			var entry = new TrackEntry(animationName, loop);
			SetCurrent(trackIndex, entry);
			return entry;
		}

		// Queues the animation after the track's last entry: it starts delay seconds after that entry
		// started (delay <= 0: when that entry reaches its end, plus delay); on an empty track it starts at once.
		public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
		{
			var entry = new TrackEntry(animationName, loop);
			var last = trackIndex < m_Tracks.Count ? m_Tracks[trackIndex] : null;
			if (last == null)
			{
				SetCurrent(trackIndex, entry);
				return entry;
			}
			while (last.m_Next != null) last = last.m_Next;
			if (delay <= 0f) delay += last.EndTime;
			entry.m_Delay = delay;
			last.m_Next = entry;
			return entry;
		}

		public void ClearTrack(int trackIndex)
		{
			if (trackIndex >= m_Tracks.Count || m_Tracks[trackIndex] == null) return;
			m_Tracks[trackIndex] = null;
			if (End != null) End(this, trackIndex);
		}

		// Advances every track by delta seconds (times TimeScale).
		internal void Update(float delta)
		{
			delta *= m_TimeScale;
			for (int i = 0; i < m_Tracks.Count; i++)
			{
				var current = m_Tracks[i];
				if (current == null) continue;
				current.m_Time += delta;
				var next = current.m_Next;
				if (next != null)
				{
					float nextTime = current.m_Time - next.m_Delay;
					if (nextTime < 0f) continue;
					next.m_Time = nextTime;
					SetCurrent(i, next);
				}
				else if (!current.m_Loop && current.m_Time >= current.EndTime - 1e-4f)
					ClearTrack(i);
			}
		}

		void SetCurrent(int trackIndex, TrackEntry entry)
		{
			while (m_Tracks.Count <= trackIndex) m_Tracks.Add(null);
			var previous = m_Tracks[trackIndex];
			m_Tracks[trackIndex] = entry;
			if (previous != null && End != null) End(this, trackIndex);
		}
	}
}
