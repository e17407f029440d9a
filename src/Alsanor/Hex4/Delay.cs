/*
 * Small components: a delay value, an objective amount that RemoveAndScoreItem raises to at least
 * 1, and the DelayedAddItemView countdown set by AddDelay.
 */
using Entitas;
using UnityEngine;

namespace Alsanor.Hex4 {
    public class Delay : Hex4Component
    {
        float _delay;

        public float delay {
            get { return _delay; }
            set { 
                _delay = value;
                if(value > 1f) {
                    _delay = value;
                }
            }
        }
    }

    public class RegisterObjective : Hex4Component  {
        public int amount;
    }

	public class DelayedAddItemView : Hex4Component {
		public float timeLeft = 0f;
	}
}
