// Stand-in for GAF's GAFMovieClip (GAF is not served by any registry here).
using System;
using System.Collections.Generic;
using GAFInternal.Core;
using UnityEngine;

namespace GAF.Core
{
	// Plays a timeline of framesCount frames (numbered from 1) at 30 frames a second of game time
	// (Time.deltaTime, from the UnityEngine stand-in's frame loop), once: on reaching the last frame it
	// stops and raises on_stop_play, as stop() does while playing. There is no animation data here, so
	// the timeline's length is framesCount (2 s by default; a prefab file may set it) and a sequence of
	// any name spans the whole timeline. Triggers are called when playing reaches their frame.
	public class GAFMovieClip : GAFBaseClip, IGAFMovieClip
	{
		const float FramesPerSecond = 30f;

		public uint framesCount = 60;

		public event Action<IGAFMovieClip> on_stop_play;

		[NonSerialized] uint m_Frame = 1;
		[NonSerialized] bool m_Playing;
		[NonSerialized] bool m_Controlled;
		[NonSerialized] float m_Elapsed;
		[NonSerialized] readonly List<KeyValuePair<uint, Action<GAFBaseClip>>> m_Triggers = new List<KeyValuePair<uint, Action<GAFBaseClip>>>();

		public uint currentFrameNumber { get { return m_Frame; } }

		public uint getFramesCount()
		{
			return LastFrame;
		}

		uint LastFrame { get { return framesCount > 0 ? framesCount : 1; } }

		// Shows the frame (kept within the timeline) and plays on from it.
		public void gotoAndPlay(uint frameNumber)
		{
			SetFrame(frameNumber);
			m_Playing = true;
		}

		public void gotoAndStop(uint frameNumber)
		{
			SetFrame(frameNumber);
			stop();
		}

		public void stop()
		{
			m_Controlled = true;
			if (!m_Playing) return;
			m_Playing = false;
			if (on_stop_play != null) on_stop_play(this);
		}

		// Goes to the sequence's first frame; plays from there when playImmediately, else stops.
		public void setSequence(string sequenceName, bool playImmediately)
		{
			if (playImmediately) gotoAndPlay(1);
			else gotoAndStop(1);
		}

		public void addTrigger(Action<GAFBaseClip> callback, uint frameNumber)
		{
			if (callback != null) m_Triggers.Add(new KeyValuePair<uint, Action<GAFBaseClip>>(frameNumber, callback));
		}

		public void removeTrigger(Action<GAFBaseClip> callback, uint frameNumber)
		{
			m_Triggers.RemoveAll(t => t.Key == frameNumber && t.Value == callback);
		}

		void SetFrame(uint frameNumber)
		{
			m_Controlled = true;
			m_Frame = Math.Min(Math.Max(frameNumber, 1u), LastFrame);
			m_Elapsed = 0f;
		}

		void Start()
		{
			if (!m_Controlled && settings != null && settings.playAutomatically) gotoAndPlay(1);
		}

		void Update()
		{
			if (!m_Playing) return;
			m_Elapsed += Time.deltaTime * FramesPerSecond;
			while (m_Playing && m_Elapsed >= 1f - 1e-4f)
			{
				m_Elapsed -= 1f;
				if (m_Frame >= LastFrame)
				{
					stop();
					break;
				}
				m_Frame++;
				foreach (var trigger in m_Triggers.ToArray())
					if (trigger.Key == m_Frame && m_Triggers.Contains(trigger)) trigger.Value(this);
			}
		}
	}
}
