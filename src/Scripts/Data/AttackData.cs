using System.Collections.Generic;

namespace Alsanor.Hex4
{
    // One of a boss's attacks: how likely it is chosen, and the items it throws.
    public class AttackData
    {
        /// <summary>
        /// Stored as an int, so no fractional chances can be given.
        /// </summary>
        public int probability;
        public List<AmmoData> ammo;
    }
}
