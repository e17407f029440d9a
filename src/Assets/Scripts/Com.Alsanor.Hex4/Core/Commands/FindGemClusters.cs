/*
 * Groups board positions into connected clusters by breadth-first flood fill over the Items layer.
 * Execute walks every index in order. Each usable position not yet visited seeds a new GemCluster,
 * which is appended to the injected list, and a queue spreads that cluster through the neighbours
 * ShouldUseItem accepts. The shared checkedIndices list means a position joins at most one
 * cluster. The Options flags widen which items count. GetUncheckedNeighbors both supplies the next
 * positions and adds weighted extra connections for rejected neighbours that are coloured or
 * swappable.
 */
using System;
using System.Collections.Generic;
using Entitas;
using strange.extensions.command.impl;
using UnityEngine;

namespace Alsanor.Hex4
{

    public class FindGemClusters : Command
    {
        [Inject]
        public List<GemCluster> gemClusters { get; set; }

        [Inject]
        public Options options { get; set; }
        
        [Inject]
        public IBoard board { get; set; }
        
        [Inject]
        public IItemHelper itemHelper { get; set; }
        
        [Inject]
        public ISettings settings {get; set;}

        /// <summary>
        /// IgnoreEmpties works the opposite way to the other flags: empty items count as cluster
        /// members unless this flag is set.
        /// </summary>
        bool _ignoreEmpties
        {
            get { return (options & Options.IgnoreEmpties) == Options.IgnoreEmpties; }
        }

        bool _useAllHitableItems
        {
            get { return (options & Options.UseAllHitableItems) == Options.UseAllHitableItems; }
        }
        
        bool _useDroppables
        {
            get { return (options & Options.UseDroppables) == Options.UseDroppables; }
        }
        
        bool _useCreatorFields
        {
            get { return (options & Options.UseCreatorFields) == Options.UseCreatorFields; }
        }
        
        public override void Execute()
        {
            List<int> checkedIndices = new List<int>();
            Queue<int> indicesToCheck = new Queue<int>();

            for (int k = 0; k < board.count; k++)
            {
                if (checkedIndices.Contains(k))
                {
                    continue;
                }

                Entity item = board.GetItemAt(LayerId.Items, k);
                if (ShouldUseItem(item, k))
                {
                    GemCluster gemCluster = new GemCluster();
                    
                    indicesToCheck.Enqueue(k);
                    gemClusters.Add(gemCluster);
                    
                    while (indicesToCheck.Count > 0)
                    {
                        int index = indicesToCheck.Dequeue();

                        // An index can sit in the queue more than once when it borders several
                        // members; the later copies are skipped here.
                        if (checkedIndices.Contains(index))
                        {
                            continue;
                        }

                        List<int> uncheckedNeighbors = GetUncheckedNeighbors(index, checkedIndices, gemCluster);

                        gemCluster.memberIndices.Add(index);
                        // Neighbours already checked are excluded, so each pair of adjacent
                        // members that list each other adds one connection, counted when the first
                        // of the two is processed.
                        gemCluster.amountConnections += uncheckedNeighbors.Count;
                        
                        checkedIndices.Add(index);

                        for (int l = 0, cl = uncheckedNeighbors.Count; l < cl; l++)
                        {
                            int nextIndex = uncheckedNeighbors[l];
                            indicesToCheck.Enqueue(nextIndex);
                        }
                    }
                }
                else
                {
                    // Positions that fail ShouldUseItem start no cluster and are marked visited.
                    checkedIndices.Add(k);
                }
            }
        }

        bool ShouldUseItem(Entity item, int index)
        {
            bool useItem = IsUnblockedGem(item, index) ||
                           (!_ignoreEmpties && IsEmpty(item, index)) ||
                           (_useAllHitableItems && (item.HasComponent(CId.Hitpoints) || item.HasComponent(CId.Wheel))) ||
                           (_useDroppables && item.HasComponent(CId.Droppable)) ||
                           (_useCreatorFields && IsCreator(item, index));
            return useItem;
        }

        /// <summary>
        /// True for an Empty item unless the field underneath has Spawning; a missing field counts
        /// as not spawning.
        /// </summary>
        bool IsEmpty(Entity item, int index)
        {
            bool ignoreEmptySpawns = item.HasComponent(CId.Empty);
            if (ignoreEmptySpawns)
            {
                Entity field = board.GetItemAt(LayerId.Fields, index);
                ignoreEmptySpawns &= (field == null || !field.HasComponent(CId.Spawning));
            }
            return ignoreEmptySpawns;
        }
        
        /// <summary>
        /// Requires a colour or an AlwaysSwappable component and, in either case, that itemHelper
        /// reports the position swappable.
        /// </summary>
        bool IsUnblockedGem(Entity item, int index)
        {
            bool isItem = item.HasComponent(CId.ItemColor);
            isItem |= item.HasComponent(CId.AlwaysSwappable);
            isItem &= itemHelper.IsSwappable(index);
            return isItem;
        }

        bool IsCreator(Entity item, int index)
        {
            Entity field = board.GetItemAt(LayerId.Fields, index);
            return field != null && field.HasComponent(CId.Creator);
        }
        
        /// <summary>
        /// Returns the accepted neighbours not yet checked. Rejected neighbours instead raise
        /// amountExtraConnections: by acsWeightMatchable if coloured, otherwise by
        /// acsWeightSwappable if swappable, otherwise not at all. A rejected neighbour that borders
        /// two members is weighted once for each.
        /// </summary>
        List<int> GetUncheckedNeighbors(int index, List<int> checkedIndices, GemCluster gemCluster)
        {
            List<int> possibleIndices = new List<int>();
            IList<int> neighborIndices = board.GetNeighborIndices(index);

            for (int j = 0, cj = neighborIndices.Count; j < cj; j++)
            {
                int nextIndex = neighborIndices[j];
                Entity item = board.GetItemAt(LayerId.Items, nextIndex);
                if (ShouldUseItem(item, nextIndex))
                {
                    if (!checkedIndices.Contains(nextIndex))
                    {
                        possibleIndices.Add(nextIndex);
                    }
                }
                else if (item.HasComponent(CId.ItemColor))
                {
                    gemCluster.amountExtraConnections += settings.acsWeightMatchable;
                }
                else if (itemHelper.IsSwappable(nextIndex))
                {
                    gemCluster.amountExtraConnections += settings.acsWeightSwappable;
                }
            }
                
            return possibleIndices;
        }

        /// <summary>
        /// Flags combine by bitwise or, e.g. IgnoreEmpties | UseDroppables is 5; with None, only
        /// unblocked gems and empties are used.
        /// </summary>
        [Flags]
        public enum Options
        {
            None = 0,
            IgnoreEmpties = 1 << 0,
            UseAllHitableItems = 1 << 1,
            UseDroppables = 1 << 2,
            UseCreatorFields = 1 << 3
        }
    }
}
