using System;

namespace Alsanor.Hex4
{
    // The boss's part of its board view; it keeps whether the boss is stunned (IBoss.isStunned) and how
    // often it was stunned in the level. A stun lasts the number of moves its hit gives (STUNNED_NUM;
    // one when the hit gives none, one more for each further STUNNED_NUM); each move (the boss's Idle
    // event after a swap) uses one up.
    public class BossView : ComponentEventReceiverBase
    {
        private static bool _stunned;
        private static int _stunnedMovesLeft;

        public static bool stunned
        {
            get { return _stunned; }
            set
            {
                if (value && !_stunned)
                {
                    stunnedTimes++;
                }
                if (!value)
                {
                    _stunnedMovesLeft = 0;
                }
                _stunned = value;
            }
        }

        public static int stunnedTimes { get; private set; }

        public override float OnEvent(ItemEvents.Event itemEvent)
        {
            switch (itemEvent.id)
            {
                case ItemEventId.Initial:
                    // a new boss: a new level
                    stunnedTimes = _stunned ? 1 : 0;
                    break;

                case ItemEventId.HitpointsChanged:
                    object isStunned;
                    if (itemEvent.options.TryGetValue("stunned", out isStunned) && (bool)isStunned)
                    {
                        object moves;
                        if (itemEvent.options.TryGetValue("STUNNED_NUM", out moves))
                        {
                            _stunnedMovesLeft += Convert.ToInt32(moves);
                        }
                        else if (_stunnedMovesLeft == 0)
                        {
                            _stunnedMovesLeft = 1;
                        }
                    }
                    break;

                case ItemEventId.Idle:
                    if (_stunned && _stunnedMovesLeft > 0)
                    {
                        _stunnedMovesLeft--;
                        if (_stunnedMovesLeft == 0)
                        {
                            stunned = false;
                        }
                    }
                    break;
            }
            return 0.0f;
        }
    }
}
