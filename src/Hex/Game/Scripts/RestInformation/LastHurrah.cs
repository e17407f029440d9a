/*
 * Counts the moves placed and stores the phase to go to next; Reset sets them to 0 and None.
 */
using Entitas;

namespace Alsanor.Hex4
{
    public class LastHurrah : ILastHurrah
    {
        public LastHurrah()
        {
        }

        public int movesPlaced { get; set; }
        public PhaseType nextPhase { get; set; }

        [PostConstruct]
        public void Reset()
        {
            movesPlaced = 0;
            nextPhase = PhaseType.None;
        }
    }
}
