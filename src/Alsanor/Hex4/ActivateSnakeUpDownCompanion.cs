/*
 * Fires the snake companion, which eats its way up and down the column from the tapped tile.
 * Execute eats the tapped item at time zero, then walks one arm north and one south a step at a
 * time, eating each eatable tile reached and recording a timed MoveStep path. Every eaten tile's
 * events are delayed to the snake's arrival there. One snake entity per path is then created,
 * before the shared companion wrap-up and the item-handling phase.
 */
namespace Alsanor.Hex4
{
    using System.Collections.Generic;
    using Entitas;
    using UnityEngine;

    public class ActivateSnakeUpDownCompanion : ActivateCompanion
    {
        [Inject]
        public IEntityCache entityCache {
            get;
            set;
        }

        [Inject]
        public InitItemSignal initItem {
            get;
            set;
        }

        [Inject]
        public ISettings settings {
            get;
            set;
        }

        [Inject]
        public HitItemSignal hitItem {
            get;
            set;
        }

        [Inject]
        public IItemHelper itemHelper {
            get;
            set;
        }

        public override void Execute() {
            var activatedItem = board.GetItemAt(LayerId.Items, activatedIndex);
            var isEatable = activatedItem.HasComponent(CId.Eatable);

            // Nothing happens, not even the companion wrap-up, unless the tapped item is eatable
            // and the tile does not stop destruction.
            if (!isEatable || itemHelper.IsStopDestroying(activatedIndex)) {
                return;
            }

            skillType = CompanionTypeId.Snake_Up_Down;

            var targetIndex = activatedIndex;
            var nextUpTargetIndex = targetIndex;
            var nextDownTargetIndex = targetIndex;

            var pathUp = new List<MoveStep>();
            var pathDown = new List<MoveStep>();
            // Each arm takes at most board.height steps, one per loop pass.
            var maxStepNum = board.height;

            // The tapped tile is eaten with no delay, and both paths start there at time 0 with no
            // direction.
            EatItem(activatedIndex, 0f);

            pathUp.Add(new MoveStep { targetPosition = board.GetScreenPos(activatedIndex), targetTime = 0, direction = BoardNeighbors.NONE });
            pathDown.Add(new MoveStep { targetPosition = board.GetScreenPos(activatedIndex), targetTime = 0, direction = BoardNeighbors.NONE });

            for (int i = 0; i < maxStepNum; i++) {
                int nowDirectionUp;
                int nowDirectionDown;

                var upIndex = board.GetNeighborIndex(nextUpTargetIndex, BoardNeighbors.NORTH);
                var upItem = board.GetItemAt(LayerId.Items, upIndex);

                // An arm moves on only when its next neighbor is eatable and lacks
                // DestroyStopping; a blocked arm keeps its end tile and tests the same neighbor on
                // the next pass.
                if (upItem.HasComponent(CId.Eatable) && !upItem.HasComponent(CId.DestroyStopping)) {
                    nowDirectionUp = board.GetDirection(nextUpTargetIndex, upIndex);
                    nextUpTargetIndex = upIndex;

                    Vector2 nextPosUp = board.GetScreenPos(nextUpTargetIndex);
                    // With a snakeStepDelay of 0.1 s, a tile reached on the pass with i = 2 is
                    // eaten at 0.3 s.
                    float arriveTimeUp = (i + 1) * settings.snakeStepDelay;

                    pathUp.Add(new MoveStep {
                        targetPosition = nextPosUp,
                        targetTime = arriveTimeUp,
                        direction = BoardNeighbors.NORTH
                    });

                    EatItem(upIndex, arriveTimeUp);
                }

                var downIndex = board.GetNeighborIndex(nextDownTargetIndex, BoardNeighbors.SOUTH);
                var downItem = board.GetItemAt(LayerId.Items, downIndex);

                if (downItem.HasComponent(CId.Eatable) && !downItem.HasComponent(CId.DestroyStopping)) {
                    nowDirectionDown = board.GetDirection(nextDownTargetIndex, downIndex);
                    nextDownTargetIndex = downIndex;

                    Vector2 nextPosDown = board.GetScreenPos(nextDownTargetIndex);
                    float arriveTimeDown = (i + 1) * settings.snakeStepDelay;

                    pathDown.Add(new MoveStep {
                        targetPosition = nextPosDown,
                        targetTime = arriveTimeDown,
                        direction = BoardNeighbors.SOUTH
                    });

                    EatItem(downIndex, arriveTimeDown);
                }
            }

            // Two separate snake entities, both starting at the tapped tile, each following one
            // path.
            CreateSnakeItem(activatedIndex, pathUp);
            CreateSnakeItem(activatedIndex, pathDown);

            ActivatedCompanion();
            EnterHandleItemsPhase();
        }

        /// <summary>
        /// Creates a new entity, initialises it at the index outside level data, marks it with
        /// Recycle and queues an Activated event whose path option holds the MoveSteps to follow.
        /// </summary>
        private void CreateSnakeItem(int index, List<MoveStep> path) {
            var snakeItem = entityCache.CreateEntity();

            initItem.Dispatch(snakeItem, "n", index, new InitItemOptionsVO {
                initFromLevelData = false
            });

            snakeItem.AddComponent(CId.Recycle);

            var itemEvent = snakeItem.EnsureComponent<ItemEvents>(CId.ItemEvents);
            var activatedEvent = new ItemEvents.Event { id = ItemEventId.Activated };
            activatedEvent.options["path"] = path;
            itemEvent.events.Add(activatedEvent);
        }

        /// <summary>
        /// Removes Eatable so the arm checks won't take the tile again, and sets the base event
        /// delay of every entity at the tile to the arrival time. An item with CollateralDelay is
        /// triggered instead of hit: it gets a Triggered event after its base delay and the
        /// Triggered component, and AutoMerging is prevented. Otherwise the cover, item and field
        /// layers are each hit with destroy set.
        /// </summary>
        private void EatItem(int boardIndex, float targetTime) {
            var item = board.GetItemAt(LayerId.Items, boardIndex);
            item.RemoveComponent(CId.Eatable);

            var items = board.GetItemsAt(boardIndex);

            foreach (var i in items) {
                var delay = i.EnsureComponent<Delay>(CId.ItemEventsBaseDelay);
                delay.delay = targetTime;
            }

            if (item.HasComponent(CId.CollateralDelay)) {
                var itemEvent = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
                var triggeredEvent = new ItemEvents.Event { id = ItemEventId.Triggered };
                triggeredEvent.AddBaseDelay(item);
                itemEvent.events.Add(triggeredEvent);

                item.EnsureComponent(CId.Triggered);

                item.PreventComponent(CId.AutoMerging);
            } else {
                var cover = board.GetItemAt(LayerId.Covers, boardIndex);
                HitLayer(LayerId.Covers, boardIndex, targetTime, true);
                HitLayer(LayerId.Items, boardIndex, targetTime, true);
                HitLayer(LayerId.Fields, boardIndex, targetTime, true);
            }
        }

        /// <summary>
        /// Dispatches a hit to that layer's entity at the tile, passing the destroy flag through.
        /// </summary>
        private void HitLayer(LayerId layer, int boardIndex, float targetTime, bool destroy) {
            var item = board.GetItemAt(layer, boardIndex);

            hitItem.Dispatch(item, destroy);
        }
    }
}
