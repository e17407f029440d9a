/*
 * Plain data for a boss: hit points, interval, pattern, attack list and stunned-attack values.
 * partOffsets defaults to four BoardNeighbors values, NONE then SOUTH_WEST, SOUTH and SOUTH_EAST,
 * in a new array for each instance.
 */
using System.Collections.Generic;

namespace Alsanor.Hex4
{
    public class BossData
    {
        public string name;
        public int hitpoints;
        public int interval;
        public string pattern;
        public List<AttackData> attacks;
        // Stunning values
        public int stunned_attack_amount;
        public int stunned_attack_interval;
        public string stunned_attack_spawingset;

        public int[] partOffsets = new int[4] { BoardNeighbors.NONE,
                                                    BoardNeighbors.SOUTH_WEST,
                                                    BoardNeighbors.SOUTH,
                                                    BoardNeighbors.SOUTH_EAST};
    }
}
