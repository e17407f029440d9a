using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Alsanor.Hex4
{
	/// <summary>Runs actions on the main thread in a later frame: queued from anywhere (an SDK or network
	/// callback), each runs in the Update of the Loom object (made by the first call) once a frame has passed
	/// and its delay in game seconds is over, in the order they fall due.</summary>
	public class Loom : MonoBehaviour
	{
		class QueuedAction
		{
			public Action action;
			public int frame;
			public float time;
		}

		static readonly object _lock = new object();
		static Loom _current;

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
				for (int i = 0; i < _queued.Count; i++)
				{
					var queued = _queued[i];
					if (queued.frame < frame && queued.time <= now)
					{
						_due.Add(queued);
						_queued.RemoveAt(i--);
					}
				}
			}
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
