// Stand-in for UnityEngine's Animation, AnimationState, WrapMode and PlayMode (Unity engine not available here).
using System.Collections.Generic;

namespace UnityEngine
{
	// Plays clips by name; nothing moves here, but the clips take their time: a state's time runs with
	// game time (Time.time) times its speed, and a clip played with WrapMode.Once stops (isPlaying false,
	// time back to 0) when it has run its length. The clips come from the prefab (PREFABS.md): "clip"
	// the default one, "clips" the others.
	public class Animation : Behaviour
	{
		internal AnimationClip m_Clip;
		internal AnimationClip[] m_Clips = new AnimationClip[0];
		internal WrapMode m_WrapMode = WrapMode.Once;
		// A state per clip, made on first use (a clone makes its own).
		Dictionary<string, AnimationState> m_States;

		public AnimationClip clip { get { return m_Clip; } set { m_Clip = value; } }

		// Also the wrap mode of every state.
		public WrapMode wrapMode
		{
			get { return m_WrapMode; }
			set
			{
				m_WrapMode = value;
				foreach (var state in States.Values) state.m_WrapMode = value;
			}
		}

		Dictionary<string, AnimationState> States
		{
			get
			{
				if (m_States != null) return m_States;
				m_States = new Dictionary<string, AnimationState>();
				if (m_Clip != null) AddState(m_Clip);
				foreach (var c in m_Clips)
					if (c != null && !m_States.ContainsKey(c.name)) AddState(c);
				return m_States;
			}
		}

		void AddState(AnimationClip c)
		{
			m_States[c.name] = new AnimationState(c, m_WrapMode);
		}

		// The state of the clip of that name; null when there is none.
		public AnimationState this[string name]
		{
			get
			{
				AnimationState state;
				return name != null && States.TryGetValue(name, out state) ? state : null;
			}
		}

		public int GetClipCount()
		{
			return States.Count;
		}

		public bool isPlaying
		{
			get
			{
				if (!isActiveAndEnabled) return false;
				foreach (var state in States.Values)
					if (state.IsPlaying()) return true;
				return false;
			}
		}

		// Plays the default clip.
		public bool Play()
		{
			return m_Clip != null && Play(m_Clip.name, PlayMode.StopAll);
		}

		public bool Play(string animation)
		{
			return Play(animation, PlayMode.StopAll);
		}

		// Stops the other clips and plays this one from its time (a state already playing goes on).
		// false when the object is inactive or there is no such clip.
		public bool Play(string animation, PlayMode mode)
		{
			if (!isActiveAndEnabled) return false;
			var state = this[animation];
			if (state == null)
			{
				Debug.LogWarning("The AnimationState " + animation + " could not be played because it couldn't be found on " + name);
				return false;
			}
			foreach (var other in States.Values)
				if (other != state) other.Stop();
			if (!state.IsPlaying()) state.Start();
			return true;
		}

		// Stops every clip and sets its time back to 0.
		public void Stop()
		{
			foreach (var state in States.Values) state.Stop();
		}

		public void Stop(string name)
		{
			var state = this[name];
			if (state != null) state.Stop();
		}
	}

	// A clip as an Animation plays it. Its time is worked out from game time when read.
	public sealed class AnimationState
	{
		readonly AnimationClip m_Clip;
		internal WrapMode m_WrapMode;
		bool m_Playing;
		float m_Speed = 1f;
		// The time at the game time m_Stamp.
		double m_Time;
		double m_Stamp;

		internal AnimationState(AnimationClip clip, WrapMode wrapMode)
		{
			m_Clip = clip;
			m_WrapMode = wrapMode;
		}

		public string name { get { return m_Clip.name; } }

		public float length { get { return m_Clip.length; } }

		public float time
		{
			get
			{
				Catch();
				return (float)m_Time;
			}
			set
			{
				Catch();
				m_Time = value;
			}
		}

		// Negative plays backwards (from time to 0).
		public float speed
		{
			get { return m_Speed; }
			set
			{
				Catch();
				m_Speed = value;
			}
		}

		// As Unity's TrackedReference: true when there is a state.
		public static implicit operator bool(AnimationState state)
		{
			return state != null;
		}

		internal bool IsPlaying()
		{
			Catch();
			return m_Playing;
		}

		internal void Start()
		{
			Catch();
			m_Playing = true;
		}

		internal void Stop()
		{
			Catch();
			m_Playing = false;
			m_Time = 0;
		}

		// Brings m_Time up to the current game time; a Once clip that ran out stops and rewinds.
		void Catch()
		{
			double now = Time.s_Time;
			if (m_Playing)
			{
				m_Time += (now - m_Stamp) * m_Speed;
				if (m_WrapMode == WrapMode.Once && (m_Speed >= 0f ? m_Time >= m_Clip.length : m_Time <= 0))
				{
					m_Playing = false;
					m_Time = 0;
				}
			}
			m_Stamp = now;
		}
	}

	public enum WrapMode
	{
		Once = 1,
		Loop = 2,
		ClampForever = 8
	}

	public enum PlayMode
	{
		StopAll = 4
	}
}
