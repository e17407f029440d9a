/*
 * Moves each climbing item one step upward when a climb has been requested, and reports through
 * didClimb whether any item moved. Execute walks a snapshot of all board indices. For each
 * climber, GetNeighbors builds the candidate targets: north first, then the two upper diagonals in
 * random order, following portal exits and window columns. HandleClimbUp swaps the climber with
 * the first free climbable target, or clears a blocked target's hitpoint stack, and counts
 * hazardous neighbors. A climber whose every candidate is a hazard counts as having reached the
 * top: plain climbers go to climbersReachedTop, HelpClimber ones hit all layers at their cell, and
 * FriendlyClimberBomb ones get neither.
 */
using strange.extensions.command.impl;
using Entitas;
using Alsanor.Utils;
using System.Collections.Generic;
using UnityEngine;

namespace Alsanor.Hex4
{
    public class HandleClimbing : Command
    {
        /// <summary>
        /// Shuffled in place on every GetNeighbors call, so the diagonal order is random per
        /// climber.
        /// </summary>
        IList<int> _upperDiagonals = new List<int>() { BoardNeighbors.NORTH_EAST, BoardNeighbors.NORTH_WEST };

        [Inject]
        public ReturnValue<bool> didClimb { get; set; }

        [Inject]
        public IClimber climber { get; set; }

        [Inject]
        public IItemFactory itemFactory { get; set; }

        [Inject]
        public IBoard board { get; set; }

        [Inject]
        public ISettings settings { get; set; }

        [Inject]
        public IEntityCache itemCache { get; set; }

        [Inject]
        public ScoreItemHitsSignal scoreItemHits { get; set; }

        [Inject]
        public RemoveAndScoreItemSignal removeAndScore { get; set; }

        [Inject]
        public DissolveItemSignal dissolveItem { get; set; }

        [Inject]
        public IItemHelper itemHelper { get; set; }

        [Inject]
        public IConnections connections { get; set; }

        [Inject]
        public HitAllLayersSignal hitAlllayers { get; set; }

        public override void Execute()
        {
            didClimb.value = false;
            // shouldClimb is consumed here, so a second run without a new request does nothing and
            // reports false.
            if (!climber.shouldClimb) return;
            climber.shouldClimb = false;

            // Iterates a separate copy of the index list while items are moved on the board.
            List<int> indicesCopy = new List<int>(board.allIndices);
            List<Entity> itemsMoved = new List<Entity>();
            for (int i = 0, max = indicesCopy.Count; i < max; i++)
            {
                int index = indicesCopy[i];
                Entity item = board.GetItemAt(LayerId.Items, index);
                // Both the climber and the item it swapped with are recorded, so neither moves
                // again in this pass even if it lands on a cell visited later.
                if (itemsMoved.Contains(item)) continue;
                if (!item.HasComponent(CId.Climbing)) continue;
                if (itemHelper.IsCoverConstrain(index)) continue;

                IList<Neighbor> neighbors = GetNeighbors(index);

                // forceClimb is always true here, so a blocked climbable target has its hitpoint
                // stack destroyed and the climber moves in anyway.
                HandleClimpUpResult result = HandleClimbUp(neighbors, itemsMoved, index, item, true);
                if (result.didReachTheTop && !item.HasComponent(CId.HelpClimber) && !item.HasComponent(CId.FriendlyClimberBomb))
                {
                    // - Climber could climb up and reached the top
                    climber.climbersReachedTop.Add(item);
                }
                else if(result.didReachTheTop && item.HasComponent(CId.HelpClimber))
                {
                    // Reaching the top implies no move happened, because the neighbor taken in a
                    // climb is never counted as dying, so index still holds this climber.
                    hitAlllayers.Dispatch(index, true);	
                }
                // Accumulated with OR, so one successful climb anywhere makes the result true.
                didClimb.value |= result.didClimb;
            }
        }

        /// <summary>
        /// Returns up to three upward targets, each with its direction and whether it was reached
        /// through a portal. Off-board or cover-constrained cells are dropped.
        /// </summary>
        private IList<Neighbor> GetNeighbors(int index)
        {
            var neighbors = new List<Neighbor>();

            var directions = new List<int>();
            directions.Add(BoardNeighbors.NORTH);
            _upperDiagonals.Shuffle();
            directions.AddRange(_upperDiagonals);

            for (int i = 0, max = directions.Count; i < max; i++)
            {
                int direction = directions[i];
                int neighborIndex = board.GetNeighborIndex(index, direction);
                if (neighborIndex == -1) continue;
                if (itemHelper.IsCoverConstrain(neighborIndex)) continue;

                var cover = board.GetItemAt(LayerId.Covers, neighborIndex);
                var item = board.GetItemAt(LayerId.Items, neighborIndex);
                bool isPortal = false;

                // Through a north portal exit the target becomes the cell north of the connected
                // portal; if there is no connection, the direction is skipped.
                if (direction == BoardNeighbors.NORTH && cover.HasComponent(CId.PortalExit))
                {
                    neighborIndex = connections.GetConnection(LayerId.Covers, neighborIndex);
                    if (neighborIndex == -1) continue;
                    neighborIndex = board.GetNeighborIndex(neighborIndex, BoardNeighbors.NORTH);
                    isPortal = true;
                }
                else if (direction == BoardNeighbors.NORTH && item.HasComponent(CId.Window))
                {
                    // - If we are on a window, traverse through all windows until we reach the first item that is not a window
                    int topWindowIndex = neighborIndex;
                    // Walks up a column of windows and stops on the first non-window cell above
                    // it. If the column reaches the board edge first, it stops on the last window
                    // cell.
                    while (item.HasComponent(CId.Window) && topWindowIndex > 0)
                    {
                        neighborIndex = topWindowIndex;
                        topWindowIndex = board.GetNeighborIndex(neighborIndex, direction);
                        if (topWindowIndex > 0)
                        {
                            item = board.GetItemAt(LayerId.Items, neighborIndex);
                        }
                    }
                }

                // Filters the -1 that a portal's north lookup can return at the board edge.
                if (neighborIndex > -1)
                {
                    neighbors.Add(new Neighbor() { index = neighborIndex, isPortal = isPortal, direction = direction });
                }
            }

            return neighbors;
        }

        /// <summary>
        /// Tries the neighbors in order and stops at the first climb. A free climbable neighbor
        /// swaps cells with the climber. A blocked one is cleared through DestroyItemStack when
        /// forceClimb is set. Neighbors checked before the climb that hold a ClimberLoseCondition
        /// item or field are counted as dying.
        /// </summary>
        private HandleClimpUpResult HandleClimbUp(IList<Neighbor> neighbors, List<Entity> itemsMoved, int index, Entity item, bool forceClimb)
        {
            bool didClimb = false;
            int neighborsDyingCount = 0;
            foreach (var neighbor in neighbors)
            {
                int neighborIndex = neighbor.index;
                Entity neighborItem = board.GetItemAt(LayerId.Items, neighborIndex);
                if (itemHelper.IsCoverConstrain(neighborIndex)) continue; // - If field above is covered by a cover, the climber is not allowed to climb

                if (neighborItem.HasComponent(CId.Climbable))
                {
                    if (!itemHelper.IsBlocked(neighborIndex))
                    {
                        if (neighbor.isPortal)
                        {
                            // The displaced item travels the portal the opposite way (direction
                            // -1) into the climber's old cell.
                            MoveThroughPortal(neighborItem, neighborIndex, index, -1);
                        }
                        else
                        {
                            MoveItemTo(neighborItem, index, settings.climberMoveAnimationDuration);
                        }
                        didClimb = true;
                    }
                    else if (forceClimb)
                    {
                        // DestroyItemStack leaves an empty item in the climber's old cell, which
                        // the climber then vacates.
                        DestroyItemStack(index, item, neighborIndex);
                        didClimb = true;
                    }

                    if (didClimb)
                    {
                        if (neighbor.isPortal)
                        {
                            MoveThroughPortal(item, index, neighborIndex, 1);
                        }
                        else
                        {
                            MoveItemTo(item, neighborIndex, settings.climberMoveAnimationDuration);
                        }
                        AddClimbItemEvent(item, neighbor.direction);

                        itemsMoved.Add(item);
                        itemsMoved.Add(neighborItem);
                        break;
                    }
                }

                // - If the item is some type of hazard, count it as 'dying'
                Entity field = board.GetItemAt(LayerId.Fields, neighborIndex);
                if (neighborItem.HasComponent(CId.ClimberLoseCondition) || field.HasComponent(CId.ClimberLoseCondition))
                {
                    neighborsDyingCount++;
                }
            }

            // E.g. three candidates all holding hazards give 3 == 3 and the top is reached; an
            // empty candidate list gives 0 == 0, which also counts as the top.
            bool didReachTheTop = neighborsDyingCount == neighbors.Count;
            return new HandleClimpUpResult() { didClimb = didClimb, didReachTheTop = didReachTheTop };
        }

        /// <summary>
        /// Builds a four-step screen path: start, one unit past the start in direction, one unit
        /// short of the target, then the target, with the two middle steps at half the move
        /// duration. The board data moves only when targetIndex is on the board.
        /// </summary>
        private void MoveThroughPortal(Entity item, int startIndex, int targetIndex, int direction)
        {   
            // Set Path
            var path = item.EnsureComponent<MovePath>(CId.MovePath);
            Vector2 startPos = board.GetScreenPos(startIndex);
            Vector2 targetPos = board.GetScreenPos(targetIndex);
            
            path.AddStep(startPos, 0f, BoardNeighbors.NONE, false);
            path.AddStep(startPos + new Vector2(0, direction), settings.climberMoveAnimationDuration * 0.5f, BoardNeighbors.NORTH, false);
            path.AddStep(targetPos - new Vector2(0,direction), settings.climberMoveAnimationDuration * 0.5f, BoardNeighbors.NONE, false);
            path.AddStep(targetPos, settings.climberMoveAnimationDuration, BoardNeighbors.NORTH, false);

            var boardPosition = item.GetComponent<BoardPosition>(CId.BoardPosition);
            item.EnsureComponent<ScreenPosition> (CId.ScreenPosition);
            item.EnsureComponent (CId.UpdateScreenPosition);

            // - Move to target index (data-wise)
            if (targetIndex >= 0 && targetIndex < board.count)
            {
                boardPosition.index = targetIndex;
                board.SetItemAt (boardPosition.layerId, item, targetIndex, false);
            }
        }

        /// <summary>
        /// Every item with hitpoints on the neighbor's stack registers its full hitpoints as
        /// objective progress, is marked for destruction, scored, removed with its view kept, and
        /// dissolved. A HitpointsChanged event is queued on each of them.
        /// </summary>
        private void DestroyItemStack(int index, Entity item, int neighborIndex)
        {
            // - Destroy all hitpoint items on top of the neighbor field
            IList<Entity> itemsOnNeighbor = board.GetItemsAt(neighborIndex);
            for (int i = 0, max = itemsOnNeighbor.Count; i < max; i++)
            {
                var stackItem = itemsOnNeighbor[i];
                if (stackItem.HasComponent(CId.Hitpoints))
                {
                    int hitpoints = stackItem.GetComponent<Hitpoints>(CId.Hitpoints).amount;
                    // Flying Stats
                    stackItem.EnsureComponent<RegisterObjective>(CId.RegisterObjective).amount = hitpoints;
                    stackItem.EnsureComponent<Damage>(CId.Damage).destroy = true;
                    scoreItemHits.Dispatch(stackItem);
                    removeAndScore.Dispatch(stackItem, new RemoveAndScoreItem.Options
                    {
                        removeView = false,
                        spawnItem = false,
                    });
                   
                    dissolveItem.Dispatch(stackItem);

                    // - Add the necessary removal events for all VisualSelectionEventSystem
                    AddRemoveHitpointsItemEvent(item, stackItem, hitpoints);
                }
            }

            // - Add an empty item on the last field
            var emptyItem = itemCache.CreateEntity();
            itemFactory.InitEmptyItem(emptyItem, index, LayerId.Items);
            board.SetItemAt(LayerId.Items, emptyItem, index, false);
        }

        /// <summary>
        /// Queues a HitpointsChanged event on stackItem that drops from hitpointsStart to 0,
        /// delayed by the climber's base delay so it plays in step with the climb.
        /// </summary>
        private static void AddRemoveHitpointsItemEvent(Entity item, Entity stackItem, int hitpointsStart)
        {
            var itemEvents = stackItem.EnsureComponent<ItemEvents>(CId.ItemEvents);
            var itemEvent = new ItemEvents.Event()
            {
                id = ItemEventId.HitpointsChanged,
            };
            itemEvent.options["hitpointsStart"] = hitpointsStart;
            itemEvent.options["hitpoints"] = 0;
            itemEvent.AddBaseDelay(item);
            itemEvents.events.Add(itemEvent);
        }

        private void AddClimbItemEvent(Entity item, int direction)
        {
            var itemEvents = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
            var itemEvent = new ItemEvents.Event()
            {
                id = ItemEventId.Climb,
            };
            itemEvent.options["direction"] = direction;
            itemEvents.events.Add(itemEvent);
        }

        /// <summary>
        /// An existing Moving component keeps its start position and duration and only gets the new
        /// target. A new one starts from the item's current grid cell.
        /// </summary>
        private void MoveItemTo(Entity item, int targetIndex, float duration)
        {
            var boardPosition = item.GetComponent<BoardPosition>(CId.BoardPosition);
            Moving moving;
            if (item.HasComponent(CId.Moving))
            {
                moving = item.GetComponent<Moving>(CId.Moving);
            }
            else
            {
                moving = item.AddComponent<Moving>(CId.Moving);
                moving.startX = board.GetGridX(boardPosition.index);
                moving.startY = board.GetGridY(boardPosition.index);
                moving.duration = duration;
            }
            moving.targetIndex = targetIndex;
            item.EnsureComponent<ScreenPosition> (CId.ScreenPosition);
            item.EnsureComponent (CId.UpdateScreenPosition);

            // - Move to target index (data-wise)
            if (targetIndex >= 0 && targetIndex < board.count)
            {
                boardPosition.index = targetIndex;
                board.SetItemAt (boardPosition.layerId, item, targetIndex, false);
               
            }
           
        }

        /// <summary>
        /// Result of one climb attempt; didReachTheTop is only true when no climb happened.
        /// </summary>
        struct HandleClimpUpResult
        {
            public bool didClimb;
            public bool didReachTheTop;
        }

        struct Neighbor
        {
            public int index;
            public bool isPortal;
            public int direction;
        }
    }
}
