/*
 * Result record for FindGemClusters: member positions, internal adjacency count and weighted extra
 * connections to rejected neighbours.
 */
using System.Collections.Generic;

namespace Alsanor.Hex4
{

    public class GemCluster
    {
        public GemCluster()
        {
            memberIndices = new List<int>();
        }

        public int amountConnections { get; set; }

        public float amountExtraConnections { get; set; }

        public List<int> memberIndices { get; set; }
    }
}
