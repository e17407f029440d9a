/*
 * Performs at most one automatic merge of two special items, when the level enables it, and then
 * enters the AutoMerge phase. ProcessMerging scans the Items layer from the last index down.
 * MergeItems queues delayed merge steps on both entities, using the result string from the table
 * that InitMergeMap builds after injection. MoveItems then moves the partner into the scanning
 * item's cell and puts a fresh empty item in the partner's old cell. Both time stamps read
 * settings.moveDuration, so every step queued here uses the same time.
 */
using Entitas;
using UnityEngine;
using strange.extensions.command.impl;
using strange.extensions.signal.impl;
using System.Collections.Generic;
using Alsanor.Utils;

namespace Alsanor.Hex4 {
    public class EnterAutoMergeSignal : Signal {}

    public class EnterAutoMerge : EnterPhase {

        /// <summary>
        /// Only these three directions are searched for a partner, and the same list is passed to
        /// Shuffle before each candidate's search.
        /// </summary>
        private IList<int> _mergeDirections = new List<int> {
            BoardNeighbors.NORTH_WEST, BoardNeighbors.NORTH, BoardNeighbors.NORTH_EAST
        };

        /// <summary>
        /// Maps first item type to second item type to the merged result string, and is filled by
        /// InitMergeMap.
        /// </summary>
        private IDictionary<ItemTypeId, IDictionary<ItemTypeId, string>> _mergeMap;

        public EnterAutoMerge() { }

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
        [Inject]
        public IBoard board { get; set; }
        [Inject]
        public ISettings settings { get; set; }


        /// <summary>
        /// Both stamps return the same setting, so the scanning item's "o" step and the partner's
        /// result and move steps share one time.
        /// </summary>
        float currentTimeStamp { get { return settings.moveDuration; } }
        float nextTimeStamp { get { return settings.moveDuration; } }

        /// <summary>
        /// Each pair is stored in both orders, so the result does not depend on which item scans:
        /// Bullet with Rainbow and Rainbow with Bullet both give "X". The three types give nine
        /// ordered pairs from six strings.
        /// </summary>
        [PostConstruct]
        public void InitMergeMap() {
            _mergeMap = new Dictionary<ItemTypeId, IDictionary<ItemTypeId, string>> {
                {ItemTypeId.Bomb, new Dictionary<ItemTypeId, string>()},
                {ItemTypeId.Bullet, new Dictionary<ItemTypeId, string>()},
                {ItemTypeId.Rainbow, new Dictionary<ItemTypeId, string>()},
            };

            var r1 = _mergeMap[ItemTypeId.Bomb];
            var r2 = _mergeMap[ItemTypeId.Bullet];
            var r3 = _mergeMap [ItemTypeId.Rainbow];
            
            r1[ItemTypeId.Bomb] = "B";
            r1[ItemTypeId.Bullet] = r2[ItemTypeId.Bomb] = "Z";
            r1[ItemTypeId.Rainbow] = r3[ItemTypeId.Bomb] = "Y";

            r2[ItemTypeId.Bullet] = "S";
            r2[ItemTypeId.Rainbow] = r3[ItemTypeId.Bullet] = "X";

            r3[ItemTypeId.Rainbow] = "R";
        }


        /// <summary>
        /// The scanning item must be AutoMerging, not Activated and not cover-constrained, while
        /// the partner is checked only for AutoMerging and its cover constraint. The method returns
        /// right after the first merge.
        /// </summary>
        void ProcessMerging() {
            // bail early if disabled
            if (!level.superMergingEnabled) {
                return;
            }

            // start at end of board
            for (var layerIndex = board.count - 1; layerIndex >= 0; layerIndex--) {
                var item = board.GetItemAt(LayerId.Items, layerIndex);

                if (item.HasComponent(CId.AutoMerging) && !item.HasComponent(CId.Activated) && !itemHelper.IsCoverConstrain(layerIndex)) {

                    // check all directions
                    _mergeDirections.Shuffle();
                    foreach (var direction in _mergeDirections) {
                        var neighbor = board.GetNeighbor(LayerId.Items, layerIndex, direction);
                        var neighborIndex = board.GetNeighborIndex(layerIndex, direction);

                        if (neighbor.HasComponent(CId.AutoMerging) && !itemHelper.IsCoverConstrain(neighborIndex)) {
                            MergeItems(item, neighbor);

                            var emptyItem = entityCache.CreateEntity();
                            itemFactory.InitEmptyItem(emptyItem, layerIndex, LayerId.Items);

                            // The partner moves along the opposite of the direction it was found
                            // in, back into the scanning item's cell, and the empty item takes the
                            // partner's old cell.
                            MoveItems(emptyItem, neighbor, BoardNeighbors.OPPOSITE_OF(direction));

                            return;
                        }
                    }
                }
            }
        }



        /// <summary>
        /// Swaps the two BoardPosition indices. With the empty item at 10 and the partner at 4, the
        /// empty item ends at 4 and the partner at 10, with a path from cell 4's screen position to
        /// cell 10's. The partner is written to the board only if the target lies in 0 to
        /// board.count - 1.
        /// </summary>
        private void MoveItems(Entity emptyItem, Entity movableItem, int direction) {

            var emptyPos = emptyItem.GetComponent<BoardPosition>(CId.BoardPosition);
            var movablePos = movableItem.GetComponent<BoardPosition>(CId.BoardPosition);


            // swap indices to prepare move
            var fromIndex = movablePos.index;
            var toIndex = emptyPos.index;

            emptyPos.index = fromIndex;
            movablePos.index = toIndex;

            // set empty item to board to hold position during animation
            board.SetItemAt(LayerId.Items, emptyItem, emptyPos.index);

            var gridPosX = board.GetGridX(fromIndex);

            EnsureMovePath(movableItem, fromIndex);
            AddStep(movableItem, toIndex, direction);

            //set movable item to board if column is missing
            if (toIndex >= 0 && toIndex < board.count) {
                board.SetItemAt(movablePos.layerId, movableItem, toIndex);
            }
        }

        private void EnsureMovePath(Entity item, int index) {
            var movePath = item.EnsureComponent<MovePath>(CId.MovePath);
            if (!movePath.hasSteps) {
                var startingPos = board.GetScreenPos(index);

                movePath.AddStep(startingPos, currentTimeStamp, BoardNeighbors.NONE);
            }
        }

        /// <summary>
        /// A missing delay becomes moveDuration. For BEAM, the item first goes to the cell north of
        /// the target, then moves SOUTH into the target. Before that, a hold step is added at the
        /// last position when that step ends earlier than currentTimeStamp.
        /// </summary>
        private void AddStep(Entity item, int targetIndex, int direction) {
            var targetPos = board.GetScreenPos(targetIndex);
            var movePath = item.GetComponent<MovePath>(CId.MovePath);

            if (!movePath.hasDelay) {
                movePath.delay = settings.moveDuration;
            }

            // move vertically beam
            if (direction == BoardNeighbors.BEAM) {
                var beamTarget = board.GetNeighborIndex(targetIndex, BoardNeighbors.NORTH);
                var beamPos = board.GetScreenPos(beamTarget);

                var lastStep = movePath.lastStep;
                if (lastStep != null && lastStep.targetTime < currentTimeStamp) {
                    movePath.AddStep(lastStep.targetPosition, currentTimeStamp, BoardNeighbors.NONE);
                }

                movePath.AddStep(beamPos, currentTimeStamp, BoardNeighbors.BEAM);
                direction = BoardNeighbors.SOUTH;
            }

            movePath.AddStep(targetPos, nextTimeStamp, direction, false);
        }



        /// <summary>
        /// The partner, not the scanning item, receives the merged type string, and the scanning
        /// item gets "o". Companion_Skill_Add ends up on the partner if either item had it.
        /// </summary>
        private void MergeItems(Entity item, Entity neighbor) {
            var typeA = item.GetComponent<ItemType>(CId.ItemType).id;
            var typeB = neighbor.GetComponent<ItemType>(CId.ItemType).id;

            item.EnsureComponent<DelayedMerging>(CId.DelayedMerging).AddStep(currentTimeStamp, "o");
            string type = GetMergedType(typeA, typeB);
            neighbor.EnsureComponent<DelayedMerging>(CId.DelayedMerging).AddStep(nextTimeStamp, type);
            neighbor.RemoveComponent(CId.AutoMerging);

            if (item.HasComponent(CId.Companion_Skill_Add) || neighbor.HasComponent(CId.Companion_Skill_Add)) {
                neighbor.EnsureComponent(CId.Companion_Skill_Add);
            }

            roundStats.supersMerged += 1;
        }


        /// <summary>
        /// Returns string.Empty for any pair not in the table, which includes any type other than
        /// Bomb, Bullet or Rainbow.
        /// </summary>
        private string GetMergedType(ItemTypeId typeA, ItemTypeId typeB) {
            var type = string.Empty;
            if (_mergeMap.ContainsKey(typeA)) {
                var sub = _mergeMap[typeA];
                if (sub.ContainsKey(typeB)) {
                    type = sub[typeB];
                }
            }
            return type;
        }


		public override void Execute() {
            ProcessMerging();

            Enter(PhaseType.AutoMerge);
        }

    }
}
