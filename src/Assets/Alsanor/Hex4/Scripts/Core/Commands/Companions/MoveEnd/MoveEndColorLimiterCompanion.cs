/*
 * After the base move-end handling, once remainingMoves is zero the round stops excluding the
 * companion's color. currentColor is reset to None, so the exclusion is lifted only once.
 */
using strange.extensions.injector.api;

namespace Alsanor.Hex4
{
    class MoveEndColorLimiterCompanion : MoveEndCompanion
    {
        [Inject]
        public IRound             round { get; set; }

        public override void Execute()
        {
            base.Execute();

            if (companion.remainingMoves == 0 && companion.currentColor != ColorId.None)
            {
                round.RemoveExcludeColor(companion.currentColor);
                companion.currentColor = ColorId.None;
            }
        }
    }
}
