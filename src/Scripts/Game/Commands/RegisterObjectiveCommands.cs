/*
 * Tracks the companion's move counter. PostSwapCompanion lowers remainingMoves by one per swap and
 * never below zero. MoveEndCompanion switches a Running companion to Charging once the counter is
 * zero.
 */
using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
    internal class MoveEndCompanion : Command
    {
        [Inject]
        public ICompanion companion { get; set; }

        [Inject]
        public IBoard board { get; set; }

        public override void Execute()
        {
            if (companion.remainingMoves == 0 && companion.state == CompanionState.Running)
            {
                companion.state = CompanionState.Charging;
            }
        }
    }

    internal class PostSwapCompanion : Command
    {
        [Inject]
        public ICompanion companion { get; set; }
        
		[Inject]
        public IBoard board { get; set; }

		[Inject]
        public IItemFactory itemFactory { get; set; }

        public override void Execute()
        {
            DecreaseRemainingMoves();
        }

        protected void DecreaseRemainingMoves()
        {
            // Guarded so a counter already at zero stays at zero.
            if (companion.remainingMoves > 0)
            {
                companion.remainingMoves -= 1;
            }
        }
    }
}
