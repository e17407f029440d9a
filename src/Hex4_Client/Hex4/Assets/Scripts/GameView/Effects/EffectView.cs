/*
 * Base for pooled visual effects. Subclasses read options in Init, and Run sets every child
 * Animator to a given speed and fires its "Run" trigger. Once running, Update returns the object
 * to the game pool after secondsUntilRemove, provided destroyWhenFinished is set and that time is
 * positive.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public class EffectView : MonoBehaviour
	{
		/// <summary>
		/// Raise that subclasses add to target positions.
		/// </summary>
		protected static readonly Vector3 offset = new Vector3(0, 1.4f);

		public EffectId id;
		public EffectViewScope scope;
		public float duration;
		public float secondsUntilRemove;
		public bool poolEffect;
		public bool IsCached = true;
		public bool destroyWhenFinished = true;
		public EffectId[] effectsToRemove = new EffectId[0];

		float _timeElapsed;
		bool _isRunning;

		public virtual void Init(IDictionary<string, object> options)
		{
		}

		public virtual void Run(float speed = 1.0f)
		{
			_isRunning = true;
			foreach (Animator animator in GetComponentsInChildren<Animator>()) {
				animator.speed = speed;
				animator.SetTrigger("Run");
			}
		}

		void Update()
		{
			if (destroyWhenFinished && _isRunning && secondsUntilRemove > 0.0f) {
				_timeElapsed += Time.deltaTime;
				if (_timeElapsed > secondsUntilRemove) {
					_isRunning = false;
					// Clearing the timer lets a reused instance start its countdown afresh after
					// the next Run.
					_timeElapsed = 0.0f;
					GamePool.instance.Despawn(transform, 0.0f);
				}
			}
		}

		public virtual float GetDuration(IDictionary<string, object> options)
		{
			return duration;
		}

		public virtual float GetSecondsUntilRemove(IDictionary<string, object> options)
		{
			return secondsUntilRemove;
		}
	}
}
