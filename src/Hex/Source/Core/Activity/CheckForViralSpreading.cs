/*
 * Scans the board to decide whether viral items spread this turn, skipping cells where
 * IsStopDestroying holds. A plain viral item starts spreading at once. A viral factory on its own
 * starts spreading only after a previous check ended without spreading; otherwise this check is
 * counted in movesWithoutSpread.
 */
using strange.extensions.command.impl;
using Entitas;

namespace Alsanor.Hex4
{
    public class CheckForViralSpreading : Command
    {
        [Inject]
        public IBoard board { get; set; }

        [Inject]
        public IViralSpread viralSpread { get; set; }

        [Inject]
        public IItemHelper itemHelper { get; set; }

        public override void Execute()
        {
            var viralOnField = false;
            var viralFactoryOnField = false;
          
            for (var i = 0; i < board.count; i++)
            {
                if (itemHelper.IsStopDestroying(i))
                {
                    continue;
                }
                var item = board.GetItemAt(LayerId.Items, i);
                if (item.HasComponent(CId.Viral))
                {
                    if (item.HasComponent(CId.Factory))
                    {
                        viralFactoryOnField = true;
                    }
                    else
                    {
                        viralOnField = true;
                    }
                }
              
                // A plain viral item alone settles the outcome, so the scan stops there.
                if (viralOnField)
                {
                  break;
                }
            }

            // && binds tighter than ||. Example with a factory only: when the counter is 0 there
            // is no spread and the counter becomes 1; on the next check the counter is 1, so
            // spreading starts and the counter resets to 0.
            bool doSpread = viralOnField || viralFactoryOnField && viralSpread.movesWithoutSpread > 0;

            if (doSpread)
            {
                viralSpread.isSpreading = true;
                viralSpread.movesWithoutSpread = 0;
            }
            else if (viralFactoryOnField)
            {
                viralSpread.movesWithoutSpread += 1;
            }
        }
    }
}
