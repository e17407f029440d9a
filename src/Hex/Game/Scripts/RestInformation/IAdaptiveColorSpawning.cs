/*
 * Connection counts, at the start and in all, and the most connections found among given gem
 * clusters.
 */
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public interface IAdaptiveColorSpawning
	{
		int connectionsStart { get; set; }
		int connectionsAll { get; set; }
		int GetMaxConnections(List<GemCluster> gemClusters, bool useExtraConnections = false);
	}
}
