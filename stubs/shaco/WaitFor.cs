// Stand-in for shaco's WaitFor (the shaco framework is not served by any registry here).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace shaco
{
	// Runs callback once condition holds: checked at once, then once a frame (from a hidden runner object
	// updated by the frame loop) until it does.
	public static class WaitFor
	{
		public static void Run(Func<bool> condition, Action callback)
		{
			if (condition())
			{
				callback();
				return;
			}
			WaitForRunner.Instance.Add(condition, callback);
		}
	}

	// The hidden object that checks the waiting conditions each frame (made again after PlayerLoop.Reset).
	internal class WaitForRunner : MonoBehaviour
	{
		static WaitForRunner s_Instance;

		readonly List<KeyValuePair<Func<bool>, Action>> m_Waiting = new List<KeyValuePair<Func<bool>, Action>>();

		internal static WaitForRunner Instance
		{
			get
			{
				if (s_Instance == null) s_Instance = new GameObject("shaco.WaitFor").AddComponent<WaitForRunner>();
				return s_Instance;
			}
		}

		internal void Add(Func<bool> condition, Action callback)
		{
			m_Waiting.Add(new KeyValuePair<Func<bool>, Action>(condition, callback));
		}

		void Update()
		{
			foreach (var wait in m_Waiting.ToArray())
			{
				bool done;
				try
				{
					done = wait.Key();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					done = false;
				}
				if (!done) continue;
				m_Waiting.Remove(wait);
				try
				{
					wait.Value();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
		}
	}
}
