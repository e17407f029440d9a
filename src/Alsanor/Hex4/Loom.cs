using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;

namespace Alsanor.Hex4
{
	/// <summary>Runs actions on the main thread in a later frame: queued from anywhere (an SDK or network
	/// callback), each runs in the Update of the Loom object (made at start-up, or by a call on the main thread) once a frame has passed
	/// and its delay in game seconds is over, in the order they fall due.</summary>
	public class Loom : MonoBehaviour
	{
		class QueuedAction
		{
			public Action action;
			public int frame;
			public float time;
			public float delay;
		}

		static readonly object _lock = new object();
		static Loom _current;
		static readonly List<QueuedAction> _pending = new List<QueuedAction>();
		static int _mainThreadId = -1;

		[RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
		static void Initialize()
		{
			lock (_lock)
			{
				// Runs on the main thread before the first scene loads. Until then the id is -1,
				// so every caller counts as off the main thread.
				_mainThreadId = Thread.CurrentThread.ManagedThreadId;
				if (_current == null)
				{
					var go = new GameObject("Loom");
					DontDestroyOnLoad(go);
					_current = go.AddComponent<Loom>();
				}
			}
		}

		readonly List<QueuedAction> _queued = new List<QueuedAction>();
		readonly List<QueuedAction> _due = new List<QueuedAction>();

		public static void QueueOnMainThread(Action action)
		{
			QueueOnMainThread(action, 0f);
		}

		public static void QueueOnMainThread(Action action, float delaySeconds)
		{
			if (action == null)
				return;
			lock (_lock)
			{
				// Off the main thread, Unity's Time may not be read. The action waits in _pending,
				// and the next Update gives it its frame and due time.
				if (Thread.CurrentThread.ManagedThreadId != _mainThreadId)
				{
					_pending.Add(new QueuedAction { action = action, delay = delaySeconds });
					return;
				}
				if (_current == null)
				{
					var go = new GameObject("Loom");
					DontDestroyOnLoad(go);
					_current = go.AddComponent<Loom>();
				}
				_current._queued.Add(new QueuedAction {
					action = action,
					frame = Time.frameCount,
					time = Time.time + delaySeconds
				});
			}
		}

		void Update()
		{
			lock (_lock)
			{
				int frame = Time.frameCount;
				float now = Time.time;
				foreach (var pending in _pending)
				{
					pending.frame = frame;
					pending.time = now + pending.delay;
				}
				_queued.AddRange(_pending);
				_pending.Clear();
				for (int i = 0; i < _queued.Count; i++)
				{
					var queued = _queued[i];
					// The frame check means an action never runs in the frame it was queued in,
					// even with a zero delay.
					if (queued.frame < frame && queued.time <= now)
					{
						_due.Add(queued);
						// Stepping i back keeps the index on the entry that slid into the removed
						// slot.
						_queued.RemoveAt(i--);
					}
				}
			}
			// Actions run outside the lock, so other threads that queue meanwhile aren't held.
			// OrderBy is stable, so equal due times keep queue order. Anything queued here waits
			// for a later frame.
			var due = _due.OrderBy(a => a.time).ToArray();
			_due.Clear();
			foreach (var queued in due)
			{
				try
				{
					queued.action();
				}
				catch (Exception e)
				{
					// A throwing action is only logged; the rest of this frame's actions still
					// run.
					Debug.LogException(e);
				}
			}
		}

		void OnDestroy()
		{
			lock (_lock)
			{
				if (_current == this)
					_current = null;
			}
		}
	}
}
