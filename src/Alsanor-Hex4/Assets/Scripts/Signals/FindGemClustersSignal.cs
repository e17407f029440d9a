/*
 * Signal carrying a cluster list for listeners to fill, plus search options.
 */
using System.Collections.Generic;
using Entitas;
using strange.extensions.signal.impl;
using UnityEngine;

namespace Alsanor.Hex4 {
	public class FindGemClustersSignal : Signal<List<GemCluster>, FindGemClusters.Options> {}
}
