/*
 * Sets per-colour spawn weights for the round from how connected the board's gem clusters are.
 * Execute dispatches FindGemClustersSignal to collect clusters and asks adaptiveColorSpawning for
 * the largest connection count. CalculateTotalColors turns that count, shifted by a level offset
 * from GetACSOffset, into a budget clamped to 20..96. The budget is dealt along round.colorOrder
 * in chunks of at most 16, and the new dictionary replaces round.colorSpawnPercentages.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Entitas;
using strange.extensions.command.impl;
using Alsanor.Utils;
using UnityEngine;

namespace Alsanor.Hex4
{
	public class AdjustColorSpawningPercentages : Command
	{
		private const int COLORS_MIN = 20;
		private const int COLORS_MAX = 96;
		private const int COLORS_MULTIPLIER = 61;
		private const int COLORS_OFFSET = -27;
		private const int WEIGHT_FULL = 16;

		[Inject] public FindGemClustersSignal findGemClusters { get; set; }
		[Inject] public IAdaptiveColorSpawning adaptiveColorSpawning { get; set; }
		[Inject] public IRound round { get; set; }
		[Inject] public ILevel level { get; set; }

		public override void Execute()
		{
			List<GemCluster> clusters = new List<GemCluster>();
			// The list is read right after dispatch, so listeners must fill it synchronously.
			findGemClusters.Dispatch (clusters, FindGemClusters.Options.IgnoreEmpties);
			int connections = adaptiveColorSpawning.GetMaxConnections (clusters,true);
			int totalColors = CalculateTotalColors(connections);

			Dictionary<ColorId, int> weights = new Dictionary<ColorId, int>();

			IList<ColorId> colorOrder = round.colorOrder;

			// Example: a budget of 95 gives 16, 16, 16, 16, 16 and 15 to the first six colours;
			// later colours get no entry at all.
			for (int i = 0, count = colorOrder.Count; i < count; ++i)
			{
				ColorId colorId = colorOrder[i];

				//Fill with all full weight values until we have reached totalColors
				if(totalColors >= WEIGHT_FULL)
				{
					weights[colorId] = WEIGHT_FULL;
				}
				//Fill to totalColors
				else
				{
					weights[colorId] = totalColors;
				}

				totalColors -= WEIGHT_FULL;
				if(totalColors <= 0)
				{
					break;
				}
			}

			round.colorSpawnPercentages = weights;
		}

		private int CalculateTotalColors(int connections)
		{
			// With 100 connections and an offset of 0: log10 gives 2, times 61 is 122, minus 27 is
			// 95, which lies inside the clamp.
			int totalColors = (int) Math.Round((Math.Log10(connections) * COLORS_MULTIPLIER) + COLORS_OFFSET + GetACSOffset(connections));
			int result = Math.Min(Math.Max(totalColors, COLORS_MIN), COLORS_MAX);
			return result;
		}

		private int GetACSOffset(int connections)
		{

			if (level.acsMin == level.acsMax) {
				return level.acsMin;
			}

			float fraction = 1.0f;
			// If connectionsAll does not exceed connectionsStart, fraction stays 1 and acsMax is
			// returned; otherwise connections is clamped into that range and mapped linearly, e.g.
			// start 10, all 50 and 30 connections give 0.5.
			if (adaptiveColorSpawning.connectionsAll > adaptiveColorSpawning.connectionsStart) {
				connections = Math.Max (adaptiveColorSpawning.connectionsStart, connections);
				connections = Math.Min (adaptiveColorSpawning.connectionsAll, connections);
				fraction = (connections - (float) adaptiveColorSpawning.connectionsStart) / (adaptiveColorSpawning.connectionsAll - (float) adaptiveColorSpawning.connectionsStart);
			}

			return level.acsMin + (int)(fraction * (level.acsMax - level.acsMin));

		}

	}
}
