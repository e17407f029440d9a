/*
 * Counts views currently in transition and keeps the longest duration registered while any of them
 * is active. Each RegisterTransition is meant to be matched by one UnregisterTransition; when the
 * count drops below 1, the duration resets to 0.
 */
using System;

namespace Alsanor.Hex4
{
	public class UITransitionState : IUITransitionState
	{
		private int _amountViewsInTransition;
		private float _transitionDuration;

		public UITransitionState ()
		{
		}

		public bool transitionsActive {
			get {
				return _amountViewsInTransition > 0;
			}
		}

		public int amountViewsInTransition {
			get {
				return _amountViewsInTransition;
			}
		}

		public float transitionDuration{

			get{ 
				return _transitionDuration;
			}
		}

		public void RegisterTransition ()
		{
			_amountViewsInTransition++;
		}

		public void UnregisterTransition ()
		{
			_amountViewsInTransition--;
			Log.Assert (_amountViewsInTransition >= 0, "_amountViewsInTransition should never be less then 0", string.Empty);

			if (_amountViewsInTransition < 1) {
				_transitionDuration = 0f;
			}
		}

		public void RegisterTransitionDuration (float duration)
		{
			// Keeps the maximum: registering 0.3, then 0.5, then 0.2 leaves 0.5 until the count
			// returns to zero.
			_transitionDuration = Math.Max (duration, _transitionDuration);
		}
	}
}
