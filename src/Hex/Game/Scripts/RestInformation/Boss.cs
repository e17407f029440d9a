/*
 * Holds the state of the current boss fight: its data and entity, the current action index,
 * whether that action ran, the wake state and the hits taken while stunned. The stun flag itself
 * lives in BossView.stunned, which isStunned reads and writes.
 */
using Entitas;

namespace Alsanor.Hex4
{
    internal class Boss : IBoss
    {
        public Boss()
        {
        }

        public BossData currentBossData { get; set; }
        public Entity currentBoss { get; set; }
        public int currentActionIndex { get; set; }
        public bool executedAction { get; set; }

        public bool isStunned
        {
            get { return BossView.stunned; }
            // Stunning always clears isWake; lifting the stun leaves isWake as it was.
            set
            {
                BossView.stunned = value;
                if (value)
                {
                    isWake = false;
                }
            }
        }

        public bool isWake { get; set; }
        public int hitNumInStunned { get; set; }

        /// <summary>
        /// Goes through the isStunned setter, so BossView.stunned is cleared too.
        /// </summary>
        [PostConstruct]
        public void Reset()
        {
            isWake = false;
            currentBossData = null;
            currentBoss = null;
            currentActionIndex = 0;
            executedAction = false;
            isStunned = false;
            hitNumInStunned = 0;
        }
    }
}
