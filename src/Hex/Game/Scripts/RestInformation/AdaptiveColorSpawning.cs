/*
 * Tracks two connection counters and finds the largest connection count among a list of gem
 * clusters. Each cluster's extra connections are added only when asked. Reset zeroes both
 * counters.
 */
using System;
using System.Collections.Generic;
using Entitas;

namespace Alsanor.Hex4
{
    public class AdaptiveColorSpawning : IAdaptiveColorSpawning
    {
        public AdaptiveColorSpawning()
        {
        }

        public int connectionsStart { get; set; }
        public int connectionsAll { get; set; }

        [PostConstruct]
        public void Reset()
        {
            connectionsStart = 0;
            connectionsAll = 0;
        }

        /// <summary>
        /// Starts from 0, so an empty list gives 0. For example, clusters with 3 connections plus 2
        /// extra and with 4 plus 0 give 4 without extras and 5 with them.
        /// </summary>
        public int GetMaxConnections(List<GemCluster> gemClusters, bool useExtraConnections = false)
        {
			int connections = 0;
			for (int i = 0, iMax = gemClusters.Count; i < iMax; i++) {
				var cluster = gemClusters[i];
				connections = Math.Max(
					connections, 
					cluster.amountConnections + (int)(useExtraConnections ? cluster.amountExtraConnections : 0)
				);
			}
			return connections;
        }
    }
}
