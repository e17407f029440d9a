/*
 * A snake eats a path of edible items, starting from the tapped one. Execute grows the path step
 * by step. EatItem hits or triggers each cell and delays that cell's events until the snake
 * arrives. CreateSnake then places the snake item, carrying the whole path in its Activated event.
 * IsEdible decides both whether the boost starts and where the snake may go. The walk ends early
 * when no unvisited edible neighbor is left.
 */
namespace Alsanor.Hex4
{
    using System.Collections.Generic;
    using Entitas;
    using UnityEngine;
    using Alsanor.Utils;

    // The snake boost: a snake starts at the tapped item and eats its way over the board, from one edible item
    // to a random edible neighbor it has not been on, at most settings.snakeMaxSteps steps, as the snake
    // companion does.
    public class BoostActivateSnakeCompanion : BoostActivateCompanion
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
            if (!IsEdible(activatedIndex)) {
                return;
            }

            int currentIndex = activatedIndex;
            // visited keeps the snake from going back to a cell it has already been on.
            List<int> visited = new List<int> { currentIndex };
            // The first step is the start cell at time 0, with no direction.
            List<MoveStep> path = new List<MoveStep> {
                new MoveStep { targetPosition = board.GetScreenPos(currentIndex), targetTime = 0, direction = BoardNeighbors.NONE }
            };

            EatItem(currentIndex, 0f);

            for (int step = 0; step < settings.snakeMaxSteps; step++) {
                List<int> choices = new List<int>();

                foreach (int neighbor in board.GetNeighborIndices(currentIndex)) {
                    if (IsEdible(neighbor) && !visited.Contains(neighbor)) {
                        choices.Add(neighbor);
                    }
                }

                if (choices.Count == 0) {
                    break;
                }

                // The next cell is one of the choices, picked at random by SeededRandom.
                int nextIndex = choices[SeededRandom.NextInt(choices.Count)];
                // Each step lands one snakeStepDelay later: with a delay of 0.2, step 0 lands at
                // 0.2 and step 2 at 0.6.
                float targetTime = (step + 1) * settings.snakeStepDelay;

                path.Add(new MoveStep {
                    targetPosition = board.GetScreenPos(nextIndex),
                    targetTime = targetTime,
                    direction = board.GetDirection(currentIndex, nextIndex)
                });

                currentIndex = nextIndex;
                visited.Add(currentIndex);
                EatItem(currentIndex, targetTime);
            }

            // The snake is created only after the walk, so its Activated event holds the full
            // path.
            CreateSnake(activatedIndex, path);

            ActivatedCompanion();
            EnterHandleItemsPhase();
        }

        private bool IsEdible(int index) {
            return board.GetItemAt(LayerId.Items, index).HasComponent(CId.Eatable)
                && !itemHelper.IsStopDestroying(index)
                && !itemHelper.IsCoverConstrain(index);
        }

        private void CreateSnake(int index, List<MoveStep> path) {
            Entity snake = entityCache.CreateEntity();
            initItem.Dispatch(snake, "n", index, new InitItemOptionsVO { initFromLevelData = false });
            snake.AddComponent(CId.Recycle);

            ItemEvents itemEvents = snake.EnsureComponent<ItemEvents>(CId.ItemEvents);
            ItemEvents.Event activated = new ItemEvents.Event { id = ItemEventId.Activated };
            activated.options["path"] = path;
            itemEvents.events.Add(activated);
        }

        // The items of the cell go when the snake gets there; one that goes off later (CollateralDelay) is
        // triggered instead.
        private void EatItem(int index, float targetTime) {
            Entity item = board.GetItemAt(LayerId.Items, index);
            // Removing Eatable makes IsEdible false for this cell from now on.
            item.RemoveComponent(CId.Eatable);

            foreach (Entity cellItem in board.GetItemsAt(index)) {
                // Every item of the cell gets the arrival time as its events' base delay, so they
                // play when the snake gets there.
                cellItem.EnsureComponent<Delay>(CId.ItemEventsBaseDelay).delay = targetTime;
            }

            // Besides triggering the item, this keeps it from auto merging. Any other cell is hit
            // on its cover, item and field layers, in that order.
            if (item.HasComponent(CId.CollateralDelay)) {
                ItemEvents itemEvents = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
                ItemEvents.Event triggered = new ItemEvents.Event { id = ItemEventId.Triggered };
                triggered.AddBaseDelay(item);
                itemEvents.events.Add(triggered);
                item.EnsureComponent(CId.Triggered);
                item.PreventComponent(CId.AutoMerging);
            } else {
                hitItem.Dispatch(board.GetItemAt(LayerId.Covers, index), true);
                hitItem.Dispatch(board.GetItemAt(LayerId.Items, index), true);
                hitItem.Dispatch(board.GetItemAt(LayerId.Fields, index), true);
            }
        }
    }
}
