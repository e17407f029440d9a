/*
 * Settles the board after cells are cleared. It fills empty item cells by pulling items down from
 * above, diagonally from the sides, out of spawning cells and through portals, and it records
 * every move as timed MovePath steps for animation. Execute first floods isReachable from the
 * spawning fields, then runs numbered steps. In each step LoopOverItems repeats beaming and
 * falling passes until nothing more moves, with _movedItems letting an item move at most once per
 * step, and then pads unmoved items with waiting steps. When the board stops changing, Execute
 * trims idle path tails and hands over to color adjustment, to color sweeps, or to combo
 * detection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Entitas;
using strange.extensions.command.impl;
using UnityEngine;

namespace Alsanor.Hex4
{
    /// <summary>
    /// A strange command: its injected properties are filled before Execute runs, and InitMergeMap
    /// runs once after injection because it is marked PostConstruct.
    /// </summary>
    public class HandleRefilling : Command
    {
        /// <summary>
        /// CheckPortalExitAt asks this service for the entrance linked to an exit cover and treats
        /// -1 as no linked entrance.
        /// </summary>
        [Inject]
        public IConnections connections { get; set; }

        /// <summary>
        /// Scans every cell from the highest index down to 0, and lets each cell that has a
        /// PortalExit component on any layer pull an item through its portal. LoopOverItems calls
        /// this before ProcessFalling in every pass, so portals get the first claim on the cell
        /// below an exit.
        /// </summary>
        private void ProcessBeaming()
        {
            for (int index = board.count - 1; index >= 0; index--)
            {
                if (HasComponentAt(index, CId.PortalExit))
                {
                    CheckPortalExitAt(index);
                }
            }
        }

        private void CheckPortalExitAt(int exitIndex)
        {
            // The exit feeds the cell directly south of it, and beaming only happens when that
            // cell holds the Empty entity.
            int index = board.GetNeighborIndex(exitIndex, BoardNeighbors.SOUTH);
            Entity neighbor = board.GetItemAt(LayerId.Items, index);

            if (neighbor.HasComponent(CId.Empty))
            {
                // -1 means this exit has no linked entrance, so nothing is beamed.
                int entranceIndex = connections.GetConnection(LayerId.Covers, exitIndex);
                if (entranceIndex == -1) return;
                // The candidate is the item directly north of the entrance, the one that would
                // fall into it.
                int indexOfFallableNeighbor = board.GetNeighborIndex(entranceIndex, BoardNeighbors.NORTH);
                Entity fallableNeighbor = board.GetItemAt(LayerId.Items, indexOfFallableNeighbor);

                // The candidate must be a real item, movable per IsMovable, and not already moved
                // in this step.
                bool itemCanFallThrough = !fallableNeighbor.HasComponent(CId.Empty)
                                          && IsMovable(indexOfFallableNeighbor)
                                          && !_movedItems.Contains(fallableNeighbor);

                if (itemCanFallThrough)
                {
                    // The Empty entity takes the candidate's cell and the candidate lands below
                    // the exit. BEAM makes AddStep show the item at the exit first.
                    MoveItems(neighbor, fallableNeighbor, BoardNeighbors.BEAM);
                }
            }
        }

        [Inject]
        public RefillGemSignal refillGem { get; set; }

        [Inject]
        public IItemFactory factory { get; set; }

        [Inject]
        public IRound round { get; set; }

        [Inject]
        public UpdateGameUISignal updateGameUI { get; set; }

        [Inject]
        public AddMovesFlyUISignal addMovesFlyUI { get; set; }

        /// <summary>
        /// Rebuilds isReachable so that a cell is true when an item coming out of a spawning field
        /// could fall into it, following the rules in MarkReachableFields. The array is sized to
        /// board.count on the first call and cleared on every call.
        /// </summary>
        private void InitIsReachable()
        {
            if (isReachable == null)
            {
                isReachable = new bool[board.count];
            }

            for (int i = 0; i < isReachable.Length; i++)
            {
                isReachable[i] = false;
            }

            foreach (int index in board.allIndices)
            {
                if (board.GetItemAt(LayerId.Fields, index).HasComponent(CId.Spawning))
                {
                    // Spawning fields are reachable themselves, and the flood from each one starts
                    // with the cell straight south of it.
                    isReachable[index] = true;
                    MarkReachableFields(index, BoardNeighbors.SOUTH);
                }
            }
        }

        /// <summary>
        /// Recursive depth-first flood. It marks the cell one step from prevIndex in the given
        /// direction and, depending on what is there, continues straight south or also down both
        /// lower diagonals. Marked cells are never expanded again, which keeps the recursion
        /// finite.
        /// </summary>
        private void MarkReachableFields(int prevIndex, int direction)
        {
            int index = board.GetNeighborIndex(prevIndex, direction);
            // An off-board neighbor (-1) or an already marked cell ends this branch.
            if (index == -1 || isReachable[index])
            {
                return;
            }

            // Blocking cells are never marked and stop the flood.
            if (IsBlocking(index))
            {
                return;
            }
            // A portal entrance is only entered from straight above, so a diagonal arrival leaves
            // it unmarked. From the entrance the flood jumps to the exit cover with the same
            // Connection id and continues south of that exit.
            if (board.GetItemAt(LayerId.Covers, index).HasComponent(CId.PortalEntrance))
            {
                if(direction == BoardNeighbors.SOUTH)
                {
                    isReachable[index] = true;
                    int portalExitIndex = FindPortalExitIndex(index);
                    isReachable[portalExitIndex] = true;
                    MarkReachableFields(portalExitIndex, BoardNeighbors.SOUTH);
                }
            }
            else if (board.GetItemAt(LayerId.Items, index).HasComponent(CId.Window))
            {
                // A Window item passes items straight down only. It is marked only when entered
                // from above, and the flood continues south with no diagonal spread.
                if( direction == BoardNeighbors.SOUTH)
                {
                    isReachable[index] = true;
                    MarkReachableFields(index, BoardNeighbors.SOUTH);
                }
            }
            else
            {
                // Any other open cell is marked and spreads down both lower diagonals and straight
                // south, so reachability also covers cells fed only by diagonal slides.
                isReachable[index] = true;
                MarkReachableFields(index, BoardNeighbors.SOUTH_WEST);
                MarkReachableFields(index, BoardNeighbors.SOUTH);
                MarkReachableFields(index, BoardNeighbors.SOUTH_EAST);
            }
        }

        /// <summary>
        /// Finds the exit that belongs to a portal entrance by comparing Connection ids. It scans
        /// board.allIndices in order and returns the first PortalExit cover with an equal id. It
        /// returns -1 when the entrance has no Connection or no exit matches.
        /// </summary>
        private int FindPortalExitIndex(int index)
        {
            Entity cover = board.GetItemAt(LayerId.Covers, index);
            Connection connId = cover.GetComponent<Connection>(CId.Connection);
            if (connId != null)
            {
                string id = connId.id;
                foreach (int i in board.allIndices)
                {
                    Entity targetCover = board.GetItemAt(LayerId.Covers, i);
                    if (targetCover.HasComponent(CId.PortalExit))
                    {
                        Connection targetId = targetCover.GetComponent<Connection>(CId.Connection);
                        if (targetId != null && targetId.id == id)
                        {
                            return i;
                        }
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Holds one counter per column (board.width entries). MoveItems uses these counters to
        /// stagger the start delays of items leaving the same column.
        /// </summary>
        private void InitFallingItemsCount()
        {
            fallingItemsCountInColumn = new int[board.width];
        }

        /// <summary>
        /// Called at the start of every step, so the counts cover moves within that step only.
        /// </summary>
        private void ResetFallingItemsCount()
        {
            for (int i = 0; i < fallingItemsCountInColumn.Length; i++)
            {
                fallingItemsCountInColumn[i] = 0;
            }
        }
        
        /// <summary>
        /// Allocates an all-zero array with board.count entries. Execute calls this only while the
        /// field is still null, so the remembered directions persist across later Execute calls on
        /// the same instance.
        /// </summary>
        private void ResetLastUsedDirection()
        {
            lastUsedDirectionIndexForIndex = new int[board.count];
            for (int i = 0; i < lastUsedDirectionIndexForIndex.Length; i++)
            {
                lastUsedDirectionIndexForIndex[i] = 0;
            }
        }

        


        /// <summary>
        /// The parity of _step picks one of two precomputed cell orders: odd steps use
        /// BottomLeftToTop and even steps use BottomRightToTop. When two empty cells compete for
        /// the same item, which one is handled first therefore alternates between steps.
        /// </summary>
        private void ProcessFalling()
        {
            IList<int> indicesToCheck = _step % 2 != 0 ? board.allIndicesByScreenPositionBottomLeftToTop : board.allIndicesByScreenPositionBottomRightToTop;
            // MoveItems keeps the Empty entity out of _movedItems, so an empty cell that just
            // pulled an item down moves up. If its new index comes later in this list it can be
            // filled again in the same pass; otherwise the next pass in LoopOverItems handles it.
            foreach (int index in indicesToCheck)
            {
                HandleItemsAt(index);
            }
        }

        /// <summary>
        /// Tries to fill the cell at index when it holds the Empty entity and nothing there blocks.
        /// The sources are the three upper neighbors in posssibleFallingDirections (0 north-west, 1
        /// north, 2 north-east). The method chooses a start index and a set of excluded indices,
        /// then tries up to three sources in rotation until TryToMove succeeds.
        /// </summary>
        private void HandleItemsAt(int index)
        {
            Entity item = board.GetItemAt(LayerId.Items, index);
            if (item.HasComponent(CId.Empty) && !IsBlocking(index))
            {
                // The default start is index 1, straight north.
                int directionIndex = 1;
                // ignoreList is a shared field, so it is emptied for every cell.
                ignoreList.Clear();
                bool moveSuccessful = false;

                // True when the cell above exists but no spawner can reach it, so side sources are
                // favored for this cell.
                bool isReachable = CanTakeItemsFromSides(index);

                // Board edges count as blocked here, because IsBlockingOrEdgeOfBoard returns true
                // for -1.
                bool directlyUnderneathIsBlocking = IsBlockingOrEdgeOfBoard(board.GetNeighborIndex(index, BoardNeighbors.SOUTH));
                bool belowRightIsBlocking = IsBlockingOrEdgeOfBoard(board.GetNeighborIndex(index, BoardNeighbors.SOUTH_WEST));
                bool belowLeftIsBlocking = IsBlockingOrEdgeOfBoard(board.GetNeighborIndex(index, BoardNeighbors.SOUTH_EAST));

                // A blocked or missing south-west cell excludes the north-east source (index 2),
                // and a blocked or missing south-east cell excludes the north-west source (index
                // 0).
                if (belowRightIsBlocking)
                {
                    ignoreList.Add(2);
                }
                if (belowLeftIsBlocking)
                {
                    ignoreList.Add(0);
                }

                // The exclusion count picks the start. With none, side-fed cells rotate from one
                // past the last used direction, while other cells take only north with both
                // diagonals excluded. With one, side-fed cells start at the open diagonal and drop
                // the exclusion, while others rotate with it kept. With two, both exclusions are
                // dropped and the rotation resumes.
                switch (ignoreList.Count)
                {
                    case 0:
                        if (isReachable)
                        {
                            directionIndex = lastUsedDirectionIndexForIndex[index] + 1;
                        }
                        else
                        {
                            directionIndex = 1;
                            ignoreList.Add(2);
                            ignoreList.Add(0);
                        }
                        break;
                    case 1:
                        directionIndex = lastUsedDirectionIndexForIndex[index] + 1;
                        if (isReachable)
                        {
                            // For example, if only index 2 is excluded the start becomes 0, and if
                            // index 0 is excluded the start becomes 2.
                            directionIndex = ignoreList[0] != 0 ? 0 : 2;
                            ignoreList.Clear();
                        }
                        break;
                    case 2:
                        ignoreList.Clear();
                        directionIndex = lastUsedDirectionIndexForIndex[index] + 1;
                        break;
                }
                
                // For cells whose upper neighbor is reachable or missing, a lower diagonal
                // neighbor with index 0 or less, or with any Glue component, excludes the upper
                // source on the same side: south-west excludes 0 and south-east excludes 2.
                // Entries may repeat, which is harmless because only Contains is checked.
                if (!isReachable)
                {
                    int lowerLeftNeighborIndex = board.GetNeighborIndex(index, BoardNeighbors.SOUTH_WEST );
                    int lowerRightNeighborIndex = board.GetNeighborIndex(index, BoardNeighbors.SOUTH_EAST);

                    bool belowLeftIsWindow = lowerLeftNeighborIndex <= 0 || HasComponentAt(lowerLeftNeighborIndex, CId.Glue);
                    bool belowRightIsWindow = lowerRightNeighborIndex <= 0 || HasComponentAt(lowerRightNeighborIndex, CId.Glue);

                    if(belowLeftIsWindow )
                    {
                        ignoreList.Add(0);
                    }
                    if(belowRightIsWindow)
                    {
                        ignoreList.Add(2);
                    }
                }

                // Each source is tried at most once, and the loop stops at the first successful
                // move.
                for (int i = 0; i < 3 && !moveSuccessful; i++)
                {
                    // Adding the array length keeps the modulus non-negative and wraps a start of
                    // 3. A last used index of 2 gives start 3 and the order 0, 1, 2; a last used
                    // index of 1 gives 2, 0, 1.
                    int curDirectionIndex = (directionIndex + posssibleFallingDirections.Length + i) % posssibleFallingDirections.Length;
                    int curDirection = posssibleFallingDirections[curDirectionIndex];
                    int neighborIndex = board.GetNeighborIndex(index, curDirection);
                    bool skipDirection = ignoreList.Contains(curDirectionIndex);
                    // A source is also skipped when its neighbor (index above 0) has both Exit and
                    // Slipping components.
                    bool isPortalExitWithSlipping = neighborIndex > 0 && HasComponentAt(neighborIndex, CId.Exit) && HasComponentAt(neighborIndex, CId.Slipping);
                    if (skipDirection || isPortalExitWithSlipping)
                    {
                        continue;
                    }

                    moveSuccessful = TryToMove(index, item, curDirection, curDirectionIndex);
                }
            }
        }        

        /// <summary>
        /// True only when a northern neighbor exists and isReachable marks it as unreachable from
        /// every spawner.
        /// </summary>
        private bool CanTakeItemsFromSides(int index)
        {
            int neighborIndex = board.GetNeighborIndex(index, BoardNeighbors.NORTH);
            return neighborIndex != -1 && !isReachable[neighborIndex];
        }

        /// <summary>
        /// Moves the item found from index in direction dir into the Empty entity at index. On
        /// success it records dirIndex as this cell's last used direction and returns true. It
        /// fails for a missing neighbor, an item already moved this step, a window column that runs
        /// off the board, or an immovable source.
        /// </summary>
        private bool TryToMove(int index, Entity item, int dir, int dirIndex)
        {
            int indexNeighbor = board.GetNeighborIndex(index, dir);
            if (indexNeighbor > -1)
            {
                Entity neighbor = board.GetItemAt(LayerId.Items, indexNeighbor);
                if (!_movedItems.Contains(neighbor))
                {
                    // move through window to change items that will brought in during refilling
                    while (dir == BoardNeighbors.NORTH && HasComponentAt(indexNeighbor, CId.Window))
                    {
                        // Looking north, Window cells are jumped over, so the item above a window
                        // column drops past all the windows in one move. Running off the top ends
                        // the attempt.
                        indexNeighbor = board.GetNeighborIndex(indexNeighbor, dir);
                        if (indexNeighbor < 0)
                        {
                            return false;
                        }
                        neighbor = board.GetItemAt(LayerId.Items, indexNeighbor);
                    }

                    // The spawning check uses the cell reached after skipping windows.
                    bool isAboveRefilling = dir == BoardNeighbors.NORTH && HasComponentAt(indexNeighbor, CId.Spawning);

                    if (isAboveRefilling)
                    {
                        // try to fill blocked slots up to the top
                        refillGem.Dispatch(neighbor);
                        // refillGem is dispatched with the spawning cell's entity before that
                        // entity moves. The move is recorded as SOUTH even when windows were
                        // skipped, and no IsMovable check applies here.
                        MoveItems(item, neighbor, BoardNeighbors.SOUTH);
                        lastUsedDirectionIndexForIndex[index] = dirIndex;
                        return true;
                    }

                    bool itemMayMove = IsMovable(indexNeighbor);
                    if (itemMayMove)
                    {
                        // The direction recorded on the path is BoardNeighbors.OPPOSITE_OF of the
                        // lookup direction.
                        MoveItems(item, neighbor, BoardNeighbors.OPPOSITE_OF(dir));
                        lastUsedDirectionIndexForIndex[index] = dirIndex;
                        return true;
                    }
                }
            }

            return false;
        }

        private bool IsCreator(int index)
        {
            Entity field = board.GetItemAt(LayerId.Fields, index);
            bool cornerProducer = field.HasComponent(CId.Creator);
            return cornerProducer;
        }

        private void HandleNeighborAt(Entity item, int index)
        {
            bool swapping = SwappingWithSlippery(index);

            if (!swapping)
            {
                int upperNeighborIndex = board.GetNeighborIndex(index, BoardNeighbors.NORTH);
                if (upperNeighborIndex >= 0)
                {
                    Entity upperNeighbor = board.GetItemAt(LayerId.Items, upperNeighborIndex);
                    if (_movedItems.Contains(upperNeighbor))
                    {
                        return;
                    }

                    bool isRefillArea = HasComponentAt(upperNeighborIndex, CId.Spawning);

                    if (isRefillArea)
                    {
                        refillGem.Dispatch(upperNeighbor);
                        MoveItems(item, upperNeighbor, BoardNeighbors.SOUTH);
                        return;
                    }

                    bool neighborIsItem = !upperNeighbor.HasComponent(CId.Empty);
                    if (neighborIsItem)
                    {
                        if (upperNeighbor.HasComponent(CId.Window))
                        {
                            HandleNeighborAt(item, upperNeighborIndex);
                            return;
                        }

                        if (IsMovable(upperNeighborIndex))
                        {
                            MoveItems(item, upperNeighbor, BoardNeighbors.SOUTH);
                        }
                    }
                }
            }
        }

        private bool SwappingWithSlippery(int index)
        {
            bool toCheck = !IsCreator(index);
            if (toCheck)
            {
                int directionCount = _directions.Count;
                for (int i = 0; i < directionCount; i++)
                {
                    int checkDirection = _directions[(i + _step) % 2];
                    int checkIndex = board.GetNeighborIndex(index, checkDirection);

                    if (checkIndex >= 0)
                    {
                        Entity checkItem = board.GetItemAt(LayerId.Items, checkIndex);
                        //Is already moved.
                        if (_movedItems.Contains(checkItem))
                        {
                            continue;
                        }
                        //Is slipping
                        if (checkItem.HasComponent(CId.Slipping) && !IsDroppableOnExit(checkIndex))
                        {
                            int diagonalIndex = board.GetNeighborIndex(checkIndex, BoardNeighbors.SOUTH);
                            if (diagonalIndex == -1 || HasComponentAt(diagonalIndex, CId.Slippery))
                            {
                                Entity item = board.GetItemAt(LayerId.Items, index);
                                MoveItems(item, checkItem, BoardNeighbors.OPPOSITE_OF(checkDirection));
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }
        

        private void RemoveView(Entity item)
        {
            if (item.HasComponent(CId.ViewComponent))
            {
                ViewComponent viewComponent = item.GetComponent<ViewComponent>(CId.ViewComponent);
                if (viewComponent.view != null)
                {
                    if (item.HasComponent(CId.AddMovesByHit))
                    {
                        AddMovesComponent addMoves = item.EnsureComponent<AddMovesComponent>(CId.AddMoves);
                        int index = item.GetComponent<BoardPosition>(CId.BoardPosition).index;
                        var screenPos = board.GetScreenPos(index);
                        screenPos.y += 1.4f; // bring in front of gem's view
                        var worldPos = UICamera.mainCamera.ScreenToWorldPoint(Camera.main.WorldToScreenPoint(screenPos));
                        worldPos.z = 0;
                        addMovesFlyUI.Dispatch(worldPos, addMoves.moves, round, updateGameUI);
                        item.RemoveComponent(CId.AddMovesByHit);
                    }
                    viewComponent.view.Remove(item.EnsureComponent<Delay>(CId.DelayDestroy).delay);
                    viewComponent.view = null;
                }
            }
        }

        private int FindPortalEntranceFor(string connectionId)
        {
            for (int i = 0; i < board.count; i++)
            {
                Entity cover = board.GetItemAt(LayerId.Covers, i);
                if (cover.HasComponent(CId.PortalEntrance))
                {
                    Connection connId = cover.GetComponent<Connection>(CId.Connection);
                    if (connId.id == connectionId)
                    {
                        return i;
                    }
                }
            }
            return -1;
        }

        [Inject]
        public IItemFactory itemFactory { get; set; }

        [Inject]
        public IEntityCache entityCache { get; set; }

        [Inject]
        public IRoundStats roundStats { get; set; }

        [Inject]
        public ILevel level { get; set; }

        [Inject]
        public IObjectives objectives { get; set; }

        [Inject]
        public IItemHelper itemHelper { get; set; }

        /// <summary>
        /// Builds the table that GetMergedType reads. Only Bomb, Bullet and Rainbow are outer keys,
        /// and each chained assignment stores one code under two type pairs.
        /// </summary>
        [PostConstruct]
        public void InitMergeMap()
        {
            _mergeMap = new Dictionary<ItemTypeId, IDictionary<ItemTypeId, string>>();
            var bombBombMap = new Dictionary<ItemTypeId, string>();
            _mergeMap[ItemTypeId.Bomb] = bombBombMap;
            var bombBulletMap = new Dictionary<ItemTypeId, string>();
            _mergeMap[ItemTypeId.Bullet] = bombBulletMap;
            var bombRainbowMap = new Dictionary<ItemTypeId, string>();
            _mergeMap[ItemTypeId.Rainbow] = bombRainbowMap;
           
            bombBombMap[ItemTypeId.Bomb] = "B";
            bombBombMap[ItemTypeId.Line] = bombBulletMap[ItemTypeId.Bomb] = "Z";
            bombBombMap[ItemTypeId.Cross] = bombRainbowMap[ItemTypeId.Bomb] = "Y";

            bombBulletMap[ItemTypeId.Bullet] = "S";
            bombBulletMap[ItemTypeId.Cross] = bombRainbowMap[ItemTypeId.Bullet] = "X";

            bombRainbowMap[ItemTypeId.Rainbow] = "R";
        }

        private void ProcessMerging()
        {
        }

        private void MergeItems(Entity item, Entity neighbor)
        {
            ItemTypeId itemType = item.GetComponent<ItemType>(CId.ItemType).id;
            ItemTypeId neighborType = neighbor.GetComponent<ItemType>(CId.ItemType).id;

            item.EnsureComponent<DelayedMerging>(CId.DelayedMerging).AddStep(nextTimeStamp, "o");

            var mergeResult = GetMergedType(itemType, neighborType);
            neighbor.EnsureComponent<DelayedMerging>(CId.DelayedMerging).AddStep(nextTimeStamp, mergeResult);
            neighbor.RemoveComponent(CId.AutoMerging);

            if ( item.HasComponent( CId.Companion_Skill_Add ) || neighbor.HasComponent( CId.Companion_Skill_Add ))
            {
                neighbor.EnsureComponent( CId.Companion_Skill_Add );
            }

            roundStats.supersMerged++;
        }

        /// <summary>
        /// typeA selects the outer entry and typeB the inner one. A pair missing at either level
        /// yields string.Empty.
        /// </summary>
        private string GetMergedType(ItemTypeId typeA, ItemTypeId typeB)
        {
            string result = string.Empty;
            if(_mergeMap.ContainsKey(typeA))
            {
                IDictionary<ItemTypeId, string> map = _mergeMap[typeA];
                if (map.ContainsKey(typeB))
                {
                    result = map[typeB];
                }
            }
            return result;
        }


        private void ProcessTrickling()
        {
            int direction = _step % 2;
            int width = board.width;
            int height = board.height;
            for (int x = 0; x < width; x++)
            {
                int realX = direction > 0 ? x : width - 1 - x;
                TrickleState state = TrickleState.LookForBlocker;
                for (int y = 0; y < height; y++)
                {
                    int index = board.GetIndex(realX, y);
                    bool blocking = IsBlocking(index);

                    switch (state)
                    {
                        case TrickleState.LookForBlocker:
                            if (blocking)
                            {
                                state = TrickleState.LookForTrickling;
                            }
                            break;
                        case TrickleState.LookForTrickling:
                            Entity item = board.GetItemAt(LayerId.Items, index);
                            if (!blocking)
                            {
                                bool emptyAndNoCreator = item.HasComponent(CId.Empty) && !IsCreator(index);
                                if (emptyAndNoCreator)
                                {
                                    if (CheckTricklingNeighbors(index))
                                    {
                                        state = TrickleState.LookForBlocker;
                                    }
                                }
                                else if (!item.HasComponent(CId.Window))
                                {
                                    state = TrickleState.LookForBlocker;
                                }
                            }
                            break;
                    }
                }
            }
        }

        private bool CheckTricklingNeighbors(int emptyIndex)
        {
            int directionCount = _directions.Count;
            for (int i = 0; i < directionCount; i++)
            {
                int checkDirection = _directions[(i + _step) % 2];
                int checkIndex = board.GetNeighborIndex(emptyIndex, checkDirection);

                if (checkIndex >= 0 && CanTrickle(checkIndex))
                {
                    Entity item = board.GetItemAt(LayerId.Items, emptyIndex);
                    Entity moveable = board.GetItemAt(LayerId.Items, checkIndex);
                    MoveItems(item, moveable, BoardNeighbors.OPPOSITE_OF(checkDirection));
                    return true;
                }
            }
            return false;
        }

        private bool CanTrickle(int index)
        {
            Entity item = board.GetItemAt(LayerId.Items, index);
            if (_movedItems.Contains(item))
            {
                return false;
            }
            bool enterOnExit = IsDroppableOnExit(index);
            return !enterOnExit && IsMovable(index);

        }

        [Inject]
        public IBoard board { get; set; }

        /// <summary>
        /// Supplies moveDuration and moveSpeedFlag, which set every timestamp and delay computed
        /// here.
        /// </summary>
        [Inject]
        public ISettings settings { get; set; }

        [Inject]
        public IGamePhases phases { get; set; }

        [Inject]
        public IColorSweeps colorSweeps { get; set; }

        [Inject]
        public StartNextSweepSignal startNextSweep { get; set; }

        [Inject]
        public SweepNextColorSignal sweepNextColor { get; set; }

        [Inject]
        public FindAndDissolveCombosSignal findAndDissolveCombos { get; set; }

        [Inject]
        public AdjustColorSpawningPercentagesSignal adjustColorSpawningPercentages { get; set; }

        /// <summary>
        /// user.maxLevelIndex feeds GetMoveFactorByLevel.
        /// </summary>
        [Inject]
        public IUser user { get; set; }

        /// <summary>
        /// Caps both the number of steps in Execute and the number of passes within one
        /// LoopOverItems call.
        /// </summary>
        private const int MAX_ITERATIONS = 8192;
        /// <summary>
        /// Scales the per-item start delay in AddStep.
        /// </summary>
        private const float DELAY_FACTOR = 0.3f;
        /// <summary>
        /// Per-column count of items that left the column in the current step.
        /// </summary>
        private int[] fallingItemsCountInColumn;
        /// <summary>
        /// Per cell, the last source index (0 to 2) that filled it; HandleItemsAt rotates from the
        /// next one.
        /// </summary>
        private int[] lastUsedDirectionIndexForIndex;

        /// <summary>
        /// Upper source directions indexed 0 to 2. HandleItemsAt, ignoreList and
        /// lastUsedDirectionIndexForIndex work with these indices, not with the direction values.
        /// </summary>
        private int[] posssibleFallingDirections = new int[] { BoardNeighbors.NORTH_WEST, BoardNeighbors.NORTH, BoardNeighbors.NORTH_EAST };
        private int[] needsBlockerAtLockup = new int[] { BoardNeighbors.SOUTH_WEST, BoardNeighbors.NONE, BoardNeighbors.SOUTH_EAST };
        /// <summary>
        /// Scratch list of excluded source indices, reused by every HandleItemsAt call.
        /// </summary>
        private List<int> ignoreList = new List<int>();
        /// <summary>
        /// Per cell, whether an item from a spawning field can fall into it. InitIsReachable
        /// rebuilds it once per Execute.
        /// </summary>
        private bool[] isReachable;
        private IDictionary<ItemTypeId, IDictionary<ItemTypeId, string>> _mergeMap;
        private IList<int> _mergeDirections = new List<int> {
            BoardNeighbors.NORTH_WEST, BoardNeighbors.NORTH, BoardNeighbors.NORTH_EAST
        };

        /// <summary>
        /// Items moved during the current step, cleared at the start of each step. It stops an item
        /// from moving twice per step and tells LoopOverItems and Execute whether anything changed.
        /// </summary>
        private HashSet<Entity> _movedItems = new HashSet<Entity>();
        private IDictionary<string, float> _durations = new Dictionary<string, float>();
        /// <summary>
        /// Current step number. It drives the timestamps and the alternating cell order in
        /// ProcessFalling.
        /// </summary>
        private int _step;

        /// <summary>
        /// Start time of the current step: _step × moveDuration × level factor. With moveDuration
        /// 0.1 and factor 0.9, step 4 starts at 0.36.
        /// </summary>
        private float currentTimeStamp
        {
            get { return _step * settings.moveDuration * GetMoveFactorByLevel(); }
        }

        /// <summary>
        /// End time of the current step, one scaled moveDuration later. In the example above, step
        /// 4 ends at 0.45.
        /// </summary>
        private float nextTimeStamp
        {
            get { return (_step + 1) * settings.moveDuration * GetMoveFactorByLevel(); }
        }

        private IList<int> _directions = new List<int> {
            BoardNeighbors.NORTH_WEST, BoardNeighbors.NORTH_EAST
        };

        public override void Execute()
        {
            bool itemsMoved = false;
            // Timestamps restart at zero on every Execute.
            _step = 0;
            _durations.Clear();

            int iterationCount = 0;
            InitFallingItemsCount();
            // Only the first Execute allocates the remembered directions; later calls keep them.
            if (lastUsedDirectionIndexForIndex == null)
            {
                ResetLastUsedDirection();
            }
            
            // Reachability is computed once, before any item moves, and is not updated while items
            // fall.
            InitIsReachable();

            
            // Each iteration is one animation step: the counters and _movedItems are reset, passes
            // run until nothing more moves, then _step advances. The loop ends after the first
            // step in which nothing moved, or after MAX_ITERATIONS steps.
            do
            {
                ResetFallingItemsCount();
                _movedItems.Clear();

                iterationCount += LoopOverItems();
                _step++;
                // Accumulated with OR, so the final step with no movement does not clear it.
                itemsMoved |= _movedItems.Count > 0;
            } while (_movedItems.Count > 0 && _step < MAX_ITERATIONS);
            
            // Strip down any overly large MovePaths that are only waiting at the end
            foreach (int index in board.allIndices)
            {
                Entity entity = board.GetItemAt(LayerId.Items, index);
                MovePath movePath = entity.GetComponent<MovePath>(CId.MovePath);

                if (movePath != null)
                {
                    movePath.TrimWaitingStepsAtEnd();

                    // A path left with one step or none describes no movement, so the component is
                    // removed.
                    if (movePath.steps.Count <= 1)
                    {
                        entity.RemoveComponent(CId.MovePath);
                    }
                }
            }

            // After movement, spawn color percentages are adjusted and the AdjustRefilledColors
            // phase takes over. Otherwise a running color sweep continues, and combo detection is
            // dispatched with false only when no sweep runs.
            if (itemsMoved)
            {
                adjustColorSpawningPercentages.Dispatch();
                phases.Enter(PhaseType.AdjustRefilledColors);
            }
            else
            {
                if (!SweepNextColor())
                    findAndDissolveCombos.Dispatch(false);
            }
        }

        /// <summary>
        /// Sweeps count as running while sweepCount or colorCount is positive. If no color is
        /// queued, a new sweep is started before the next color is requested. The return value
        /// tells Execute whether it handed over.
        /// </summary>
        private bool SweepNextColor()
        {
            bool sweepsRunning = colorSweeps.sweepCount > 0 || colorSweeps.colorCount > 0;

            if (sweepsRunning)
            {
                if (colorSweeps.colorCount == 0)
                    startNextSweep.Dispatch();

                sweepNextColor.Dispatch();
            }

            return sweepsRunning;
        }

        /// <summary>
        /// Runs passes within the current step until a pass adds no item to _movedItems or
        /// MAX_ITERATIONS passes have run. It then gives every unmoved item a waiting step and
        /// returns the number of passes.
        /// </summary>
        private int LoopOverItems()
        {
            // iterate over items until no new item moves (-> mergings done)
            int start;
            int loopCount = 0;
            do
            {
                // start is the moved count before the pass; the loop repeats only when the pass
                // increased it.
                start = _movedItems.Count;
                ProcessBeaming();
                ProcessFalling();
                ProcessMerging();
                loopCount++;
            } while (start < _movedItems.Count && loopCount < MAX_ITERATIONS);
            // Waiting steps are added after the last pass, so only items that stayed put this step
            // receive them.
            AddWaitingSteps();
            return loopCount;
        }
        
        /// <summary>
        /// Gives every item that did not move this step, Empty entities included, a waiting step at
        /// its own position ending at nextTimeStamp, so all paths stay on the shared step timeline.
        /// EnsureMovePath first adds a start step when the path has none.
        /// </summary>
        private void AddWaitingSteps()
        {
            foreach (int index in board.allIndices)
            {
                Entity item = board.GetItemAt(LayerId.Items, index);
                if (_movedItems.Contains(item))
                {
                    continue;
                }
                EnsureMovePath(item, index);

                Vector2 screenPosition = board.GetScreenPos(index);

                MovePath movePath = item.GetComponent<MovePath>(CId.MovePath);
                movePath.AddStep(screenPosition, nextTimeStamp, BoardNeighbors.NONE, true);
            }
        }

        /// <summary>
        /// Swaps the Empty entity and the moving item: the Empty takes the mover's old index and
        /// the mover takes the Empty's index. The mover's path then gets a step, its board slot is
        /// written, converter covers along the move are applied, and only the mover joins
        /// _movedItems.
        /// </summary>
        private void MoveItems(Entity emptyItem, Entity movableItem, int direction)
        {
            BoardPosition emptyBoardPosition = emptyItem.GetComponent<BoardPosition>(CId.BoardPosition);
            BoardPosition movableBoardPosition = movableItem.GetComponent<BoardPosition>(CId.BoardPosition);

            // emptyIndex is where the Empty ends up, which is the mover's origin; movableIndex is
            // the mover's target.
            int emptyIndex = movableBoardPosition.index;
            int movableIndex = emptyBoardPosition.index;

            emptyBoardPosition.index = emptyIndex;
            movableBoardPosition.index = movableIndex;

            board.SetItemAt(LayerId.Items, emptyItem, emptyBoardPosition.index, false);

            
            int indexColumn = board.GetGridX(emptyIndex);
            // Post-increment: the first item leaving a column in this step gets 0, the next gets
            // 1, and so on. AddStep turns this count into a start delay.
            int fallingItembsCount = fallingItemsCountInColumn[indexColumn]++;
            
            // A new path starts at the origin position.
            EnsureMovePath(movableItem, emptyIndex);
            AddStep(movableItem, movableIndex, direction, fallingItembsCount);
            // The board slot is written only for a target between 0 and board.count - 1.
            if (movableIndex >= 0 && movableIndex < board.count)
            {
                LayerId movableLayer = movableBoardPosition.layerId;
                board.SetItemAt(movableLayer, movableItem, movableIndex, false);
            }
            
            CheckConverter(movableItem, emptyIndex, movableIndex, direction);
            _movedItems.Add(movableItem);
        }

        /// <summary>
        /// Marks an item that passes a Converter cover so that it transforms. Items with
        /// NoConverted are left alone.
        /// </summary>
        private void CheckConverter(Entity moveableItem, int originIndex, int targetIndex, int direction)
        {
            if(!moveableItem.HasComponent( CId.NoConverted ))
            {
                List<int> converterIndices = board.FindItemIndicesWithComponent(LayerId.Covers, CId.Converter);
                // For moves other than SOUTH, the converter must sit at the integer midpoint of
                // the two indices and neighbor both of them. For example, origin 10 and target 17
                // give 13.
                int converterCheckIndex = (originIndex + targetIndex) / 2;
                bool hitsConverter = false;
                // For SOUTH moves, which can span several rows after windows are skipped, the scan
                // checks the origin and each further index in strides of board.width, stopping
                // before the target. The last converter found wins.
                if (direction == BoardNeighbors.SOUTH)
                {

                    for (int i = originIndex; i < targetIndex; i += board.width)
                    {
                        if (converterIndices.Contains(i))
                        {
                            hitsConverter = true;
                            converterCheckIndex = i;
                        }
                    }
                }
                else if (converterIndices.Contains(converterCheckIndex) && board.AreNeighbors(converterCheckIndex, originIndex) && board.AreNeighbors(converterCheckIndex, targetIndex))
                    hitsConverter = true;

                if (hitsConverter)
                {
                    if (!moveableItem.HasComponent(CId.BoardPosition))
                    {
                        return;
                    }

                    // The transformation starts at the origin's screen position with a 0.02 delay.
                    // It takes the converter's hitpoints when the converter has a Hitpoints
                    // component (1 otherwise) and copies the converter's id.
                    moveableItem.EnsureComponent(CId.Converted);
                    ConverterType transformation = moveableItem.EnsureComponent<ConverterType>(CId.ConverterType);
                    transformation.hitpoints = 1;
                    transformation.delay = 0.02f;
                    transformation.changeScreenPos = board.GetScreenPos(originIndex);
                    Entity converter = board.GetItemAt(LayerId.Covers, converterCheckIndex);
                    if (converter.HasComponent(CId.Hitpoints))
                    {
                        Hitpoints hp = converter.GetComponent<Hitpoints>(CId.Hitpoints);
                        transformation.hitpoints = hp.amount;
                    }
                    transformation.id = converter.GetComponent<ConverterType>(CId.ConverterType).id;

                }
            }
        }

        /// <summary>
        /// Same as IsBlocking except that -1, off the board, counts as blocking. This lets
        /// HandleItemsAt treat board edges like blockers when excluding sources.
        /// </summary>
        private bool IsBlockingOrEdgeOfBoard(int index)
        {
            if(index == -1) 
            {
                return true;
            }
            // Any entity on any layer of the cell that has Blocking counts.
            IList<Entity> items = board.GetItemsAt(index);
            for (int i = items.Count - 1; i >= 0; i--)
            {
                Entity item = items[i];
                if (item.HasComponent(CId.Blocking))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// False for a negative index; otherwise true when any entity in the cell's stack has
        /// Blocking.
        /// </summary>
        private bool IsBlocking(int index)
        {
            if (index > -1)
            {
                IList<Entity> items = board.GetItemsAt(index);
                for (int i = items.Count - 1; i >= 0; i--)
                {
                    Entity item = items[i];
                    if (item.HasComponent(CId.Blocking))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// The entity at position 1 of the cell's stack must have Movable, and the cell is rejected
        /// if any entity in the stack has SwapBlocking.
        /// </summary>
        private bool IsMovable(int index)
        {
            IList<Entity> items = board.GetItemsAt(index);
            Entity itemToTest = items[1];
            if (!itemToTest.HasComponent(CId.Movable))
            {
                return false;
            }

            for (int i = items.Count - 1; i >= 0; i--)
            {
                itemToTest = items[i];
                if (itemToTest.HasComponent(CId.SwapBlocking))
                {
                    return false;
                }
            }

            return true;
        }
        /// <summary>
        /// Creates the path when needed. If the path has no steps yet, it adds a non-waiting start
        /// step at the cell's screen position at currentTimeStamp; paths that already have steps
        /// are left unchanged.
        /// </summary>
        private void EnsureMovePath(Entity item, int index)
        {
            MovePath movePath = item.EnsureComponent<MovePath>(CId.MovePath);
            if (!movePath.hasSteps)
            {
                Vector2 screenPosition = board.GetScreenPos(index);
                movePath.AddStep(screenPosition, this.currentTimeStamp, BoardNeighbors.NONE, false);
            }
        }
 
        /// <summary>
        /// Moves get faster as the player progresses. The level is capped at 60, or forced to 60 by
        /// settings.moveSpeedFlag, and each level takes 0.005 off the factor: level 0 gives 1.0,
        /// level 20 gives 0.9, and level 60 or above gives 0.7.
        /// </summary>
        private float GetMoveFactorByLevel()
        {
            int clampedLevel = Mathf.Min(user.maxLevelIndex, 60);
            clampedLevel = settings.moveSpeedFlag ? 60 : clampedLevel;
            float speed = (1.00f - 70f / 100) / 60f;
            float moveFactor = 1f - speed * clampedLevel;
            return moveFactor;
        }

        /// <summary>
        /// Appends the move to the item's path, ending at nextTimeStamp.
        /// </summary>
        private void AddStep(Entity item, int targetIndex, int direction, int fallingItems)
        {
            Vector2 screenPosition = board.GetScreenPos(targetIndex);
            MovePath movePath = item.GetComponent<MovePath>(CId.MovePath);

            // The start delay is set only once per path: min(3, fallingItems) × moveDuration ×
            // factor × 0.3. With moveDuration 0.1 and factor 1, counts 0, 1, 3 and 5 give 0, 0.03,
            // 0.09 and 0.09, so the delay stops growing from the fourth item of a column on.
            if (!movePath.hasDelay)
            {
                movePath.delay = Math.Min(3, fallingItems) * settings.moveDuration * GetMoveFactorByLevel() * DELAY_FACTOR;
            }

            // A beamed item first appears at the cell north of its target, the portal exit, at the
            // current time, then falls south into the target during the step.
            if(direction == BoardNeighbors.BEAM)
            {                
                int northIndex = board.GetNeighborIndex(targetIndex, BoardNeighbors.NORTH);
                Vector2 afterPos = board.GetScreenPos(northIndex);                
                MoveStep lastStep = movePath.lastStep;
                // If the path ended before this step, a hold step at the last position up to the
                // current time comes before the jump.
                if(lastStep != null && lastStep.targetTime < currentTimeStamp)
                {
                    movePath.AddStep(lastStep.targetPosition, currentTimeStamp, BoardNeighbors.NONE, false);
                }
                movePath.AddStep(afterPos, currentTimeStamp, BoardNeighbors.BEAM, false);
                direction= BoardNeighbors.SOUTH;
            }

            movePath.AddStep(screenPosition, this.nextTimeStamp, direction, false);
        }

        /// <summary>
        /// True when any entity on any layer at index has cid; the stack is checked from the top
        /// down.
        /// </summary>
        private bool HasComponentAt(int index, int cid)
        {
            IList<Entity> items = board.GetItemsAt(index);
            for (int i = items.Count - 1; i >= 0; i--)
            {
                Entity item = items[i];
                if (item.HasComponent(cid))
                {
                    return true;
                }
            }
            return false;
        }

        private bool IsDroppableOnExit(int index)
        {
            Entity field = board.GetItemAt(LayerId.Fields, index);
            Entity item = board.GetItemAt(LayerId.Items, index);
            return field.HasComponent(CId.Exit) && item.HasComponent(CId.Droppable);
        }
    }

    /// <summary>
    /// Carries the entity at the spawning cell that TryToMove is about to pull an item from.
    /// </summary>
    public class RefillGemSignal : strange.extensions.signal.impl.Signal<Entity>
    {
    }

    public class StartNextSweepSignal : strange.extensions.signal.impl.Signal
    {
    }

    public class SweepNextColorSignal : strange.extensions.signal.impl.Signal
    {
    }

    /// <summary>
    /// Execute dispatches it with false when nothing moved and no color sweep is running.
    /// </summary>
    public class FindAndDissolveCombosSignal : strange.extensions.signal.impl.Signal<bool>
    {
    }

    /// <summary>
    /// Execute dispatches it after a refill in which items moved.
    /// </summary>
    public class AdjustColorSpawningPercentagesSignal : strange.extensions.signal.impl.Signal
    {
    }
}
