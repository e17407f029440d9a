/*
 * Advances every pipe on the board by one cell. Pipe chains are followed from each PipeStart field
 * along each field's toDirection, and their items shift one cell forward, working from the far end
 * back. Items leaving the last cell are sent out and marked for removal, and copies of them are
 * rebuilt at the chain's start, sliding in from the entry side. Pipe fields not reached from any
 * start are treated as closed cycles, whose items rotate one cell, with the last cell's items
 * wrapping round to the first. Each move is queued as a MovePath step, and pipe fields and copies
 * receive ItemEvents.
 */
namespace Alsanor.Hex4 {
	using System;
	using System.Collections.Generic;
	using strange.extensions.command.impl;
	using Entitas;
	using UnityEngine;

	public class UpdatePipeMove : Command {

        private const float DELAY_FACTOR = 0.3f;

        public UpdatePipeMove() {
        }

        [Inject]
        public IItemHelper itemHelper { get; set; }

        [Inject]
        public IBoard board { get; set; }

        [Inject]
        public IRound round { get; set; }

        [Inject]
        public ISettings settings { get; set; }

        [Inject]
        public IEntityCache entityCache { get; set; }

        // Move all items on origin to target index
        // needed for pipe chains
        private void MoveAllItems(int fromIndex, int targetIndex, int direction) {
            // Entities without a BoardPosition, on the None layer or on the Fields layer stay put,
            // so the pipe field itself never moves. Each other entity is cleared from its old slot
            // and written at targetIndex on the same layer. It is then given one step from its old
            // screen position toward the neighboring position in direction.
            var itemsOnRootIndex = board.GetItemsAt(fromIndex);
            for (var i = 0; i < itemsOnRootIndex.Count; i++) {
                var item = itemsOnRootIndex[i];
                if (!item.HasComponent(CId.BoardPosition)) continue;

                var boardPos = item.GetComponent<BoardPosition>(CId.BoardPosition);
                if(boardPos.layerId == LayerId.None || boardPos.layerId == LayerId.Fields) continue;
                RemoveItemFromBoard(item);

                var oldIndex = boardPos.index;
                boardPos.index = targetIndex;
                board.SetItemAt(boardPos.layerId, item, targetIndex);

                MoveItem(item, oldIndex, direction);
            }
        }

        private void RemoveItemsFromeBoard(IList<Entity> items) {
            for (var j = 0; j < items.Count; j++) {
                RemoveItemFromBoard(items[j]);
            }
        }

        /// <summary>
        /// Clears the slot the entity occupies on its own layer. Entities without a BoardPosition,
        /// or on the None layer, leave the board unchanged.
        /// </summary>
        private void RemoveItemFromBoard(Entity item) {
            var boardPos = item.GetComponent<BoardPosition>(CId.BoardPosition);
            if (boardPos != null) {
				if (boardPos.layerId == LayerId.None) {
					return;
				}
                board.SetItemAt(boardPos.layerId, null, boardPos.index);
            }
        }

		// @param boardOriginIndex Default board position of the item.
        private void MoveItem(Entity movableItem, int boardOriginIndex, int direction) {
			// The path starts at the origin's screen position only when it has no steps yet. An
			// existing path keeps its start and gains one more step, toward the neighboring screen
			// position in direction.
			var oldPos = board.GetScreenPos(boardOriginIndex);

            EnsureMovePath(movableItem, oldPos);

			var targetPos = board.GetScreenPosOfDirection(oldPos, direction);
            AddStep(movableItem, targetPos);
        }

		/// <summary>
		/// Appends a step to targetPos with settings.pipeItemMoveDuration as its time value, and
		/// sets a delay that is not yet set to 0. Requires a MovePath, which EnsureMovePath
		/// provides.
		/// </summary>
		private void AddStep(Entity item, Vector2 targetPos) {
			var movePath = item.GetComponent<MovePath>(CId.MovePath);
			if(!movePath.hasDelay) {
                movePath.delay = 0;
			}
			movePath.AddStep(targetPos, settings.pipeItemMoveDuration, BoardNeighbors.NONE);
        }

        /// <summary>
        /// Adds the MovePath if it is missing, and seeds an empty path with a start step at
        /// startPos at time 0.
        /// </summary>
        private void EnsureMovePath(Entity item, Vector2 startPos) {
            var movePath = item.EnsureComponent<MovePath>(CId.MovePath);
            if(!movePath.hasSteps) {
                movePath.AddStep(startPos, 0, BoardNeighbors.NONE);
            }
        }

		public override void Execute() {
			// roots starts as every Pipe field. Each index reached from a PipeStart is removed, so
			// what remains afterwards is the set of pipe fields handled as cycles.
			var roots = new List<int>(board.FindFixedItemListWithComponent(LayerId.Fields, CId.Pipe).ToArray());

			// get board positions
			var pipeStartIndices = board.FindFixedItemListWithComponent(LayerId.Fields, CId.PipeStart);

			// find pipe starts
			for (var i = 0; i < pipeStartIndices.Count; i++) {
				var pipeIndices = new List<int>();
				// The chain grows along toDirection until it reaches a field without a PipeType or
				// a negative neighbor index. The start field is expected to be a pipe, since
				// pipeIndices[0] and entities are read further down.
				var pipeNextIndex = pipeStartIndices[i];
				// get pipe chain
				while (pipeNextIndex >= 0) {
					var pipeField = board.GetItemAt(LayerId.Fields, pipeNextIndex);
					var pipeType = pipeField.GetComponent<PipeType>(CId.Pipe);
					if (pipeType == null) {
						pipeNextIndex = -1; // break the loop
					} else {
						pipeIndices.Add(pipeNextIndex);
						roots.Remove(pipeNextIndex);
                        pipeNextIndex = board.GetNeighborIndex(pipeNextIndex, pipeType.toDirection);
					}
				}

				// unlock items by moving them to the next field
				// to see the actual pipe chain
				IList<Entity> entities = null;
				// Walks the chain from its last cell backwards, so each cell's items move into a
				// cell already emptied. For a chain A, B, C, C's items are taken off the board and
				// leave, then B's move to C and A's move to B, which leaves A free for the copies.
				for (var j = pipeIndices.Count - 1; j >= 0; j--) {
					var pipeField = board.GetItemAt(LayerId.Fields, pipeIndices[j]);
					var pipeType = pipeField.GetComponent<PipeType>(CId.Pipe);
					if (j == (pipeIndices.Count - 1)) {
						// entities keeps the last cell's non-field items, and the same list is
						// used below to build the copies at the start.
						entities = board.GetItemsAt(pipeIndices[j]);
						entities.Remove(board.GetItemAt(LayerId.Fields, pipeIndices[j]));
						RemoveItemsFromeBoard(entities);
						foreach(var entity in entities) {
							var boardPos = entity.GetComponent<BoardPosition>(CId.BoardPosition);
							if (boardPos != null && boardPos.layerId != LayerId.None) {
                                MoveItem(entity, boardPos.index, pipeType.toDirection);
								// The leaving original is marked ToBeRemoved and given a Pipe_Out
								// event before any copy is made from it.
								entity.AddComponent(CId.ToBeRemoved);
                                entity.PreventComponent(CId.ItemEvents);
                                var itemsEvents = entity.EnsureComponent<ItemEvents>(CId.ItemEvents);
                                var eventPipeOut = new ItemEvents.Event {
                                    id = ItemEventId.Pipe_Out,
                                };
                                itemsEvents.events.Add(eventPipeOut);
                                entity.EnsureComponent(CId.PreventItemEvents);
							}
						}
					} else {
                        MoveAllItems(pipeIndices[j], pipeIndices[j + 1], pipeType.toDirection);
					}
				}

				// create new items at pipe start
				var pipeStartIndex = pipeIndices[0];
				var pipeStart = board.GetItemAt(LayerId.Fields, pipeStartIndex);
				var pipeStartType = pipeStart.GetComponent<PipeType>(CId.Pipe);
				foreach(var entity in entities) {
					var boardPos = entity.GetComponent<BoardPosition>(CId.BoardPosition);
                    if (boardPos != null && boardPos.layerId != LayerId.None) {
						// copy
						var newItem = entityCache.CreateEntity();
						// Each leaving entity gets exactly one copy at the start, so a chain
						// neither gains nor loses items.
						newItem.CopyComponentsFrom(entity);

						// update the new view
						if(newItem.HasComponent(CId.ViewComponent)) {
							var viewId = newItem.GetComponent<ViewComponent>(CId.ViewComponent).prefabId;
							// don't do DecorateLine, pipe cannot have decorateLine component
							var viewComp = new ViewComponent();
							newItem.ReplaceComponent(CId.ViewComponent, viewComp);
							viewComp.prefabId = viewId;
							newItem.AddComponent(CId.AddItemView);
							newItem.EnsureComponent(CId.UpdateLayer);
						}
						// The screen position is reset, and ToBeRemoved, which the original was
						// given above, is prevented on the copy.
						newItem.ReplaceComponent(CId.ScreenPosition, new ScreenPosition());
						newItem.PreventComponent(CId.ToBeRemoved);

						// update board
						var newBoardPos = newItem.GetComponent<BoardPosition>(CId.BoardPosition);
						// The copy is placed at the start index, on the layer the original
						// occupied.
						newBoardPos.index = pipeStartIndex;
                        board.SetItemAt(boardPos.layerId, newItem, pipeStartIndex);

						// move item to blocker and out of the screen
						var oldPos = board.GetScreenPos(pipeStartIndex);
						// The copy starts one cell beyond the start on its fromDirection side and
						// moves onto the start cell. Any copied MovePath is dropped first so that
						// the path begins there.
						var outOfEdgePos = board.GetScreenPosOfDirection(oldPos, pipeStartType.fromDirection);

						newItem.RemoveComponent(CId.MovePath);
						EnsureMovePath(newItem, outOfEdgePos);
						AddStep(newItem, oldPos);
                        newItem.PreventComponent(CId.ItemEvents);
                        var itemsEvents = newItem.EnsureComponent<ItemEvents>(CId.ItemEvents);
                        var eventMoveIn = new ItemEvents.Event {
                            id = ItemEventId.Pipe_In
                        };
                        itemsEvents.events.Add(eventMoveIn);
                        // Only one of these three branches runs, checked in this order. The
                        // hitpoint events carry the copied amount as both "hitpoints" and
                        // "hitpointsStart".
                        if(newItem.HasComponent(CId.Hitpoints)) {
                            var hpBeforeMove = newItem.GetComponent<Hitpoints>(CId.Hitpoints);
                            var options = new Dictionary<string, object>();
                            options.Add("hitpoints", hpBeforeMove.amount);
                            options.Add("hitpointsStart", hpBeforeMove.amount);
                            eventMoveIn = new ItemEvents.Event {
                                id = ItemEventId.HitpointsChanged,
                                options = options,
                            };
                            eventMoveIn.delay = 0.05f;
                            itemsEvents.events.Add(eventMoveIn);
                        } else if(newItem.HasComponent(CId.Lock_Hitpoints)) {
                            // The lock hitpoints are read as a Hitpoints component stored under
                            // CId.Lock_Hitpoints.
                            var hpBeforeMove = newItem.GetComponent<Hitpoints>(CId.Lock_Hitpoints);
                            var options = new Dictionary<string, object>();
                            options.Add("hitpoints", hpBeforeMove.amount);
                            options.Add("hitpointsStart", hpBeforeMove.amount);
                            eventMoveIn = new ItemEvents.Event {
                                id = ItemEventId.HitpointsChanged,
                                options = options,
                            };
                            eventMoveIn.delay = 0.05f;
                            itemsEvents.events.Add(eventMoveIn);
                        } else if(newItem.HasComponent(CId.CountDownRoundEndBomb)) {
                            var roundCount = newItem.GetComponent<RoundCount>(CId.CountDownRoundEndBomb);
                            itemsEvents = newItem.EnsureComponent<ItemEvents>(CId.ItemEvents);
                            var evt = new ItemEvents.Event {
                                id = ItemEventId.CountDown,
                            };
                            itemsEvents.events.Add(evt);
                            evt.options["count_down"] = roundCount.roundCount;
                        }
                        if(newItem.HasComponent(CId.Exploding) 
                            || newItem.HasComponent(CId.CanExploding)
                            || newItem.HasComponent(CId.BombShooting)
                            || newItem.HasComponent(CId.BulletShooting)
                            || newItem.HasComponent(CId.ColorShooting)
                            || newItem.HasComponent(CId.CrossShooting)) {
                            // new item mayby is a bomb...Reset default Idle-Animation 
                            // (the view component is also copied from old item...)
                            itemsEvents = newItem.EnsureComponent<ItemEvents>(CId.ItemEvents);
                            var evt = new ItemEvents.Event {
                                id = ItemEventId.Bomb_Idle,
                            };
                            itemsEvents.events.Add(evt);
                        }
                        // update color
                        if(newItem.HasComponent(CId.ItemColor)) {
                            newItem.AddComponent(CId.UpdateViewColor);
                        }
                        // update current wheel remain colors
                        if(newItem.HasComponent(CId.Wheel)) {
                            var wheelComp = newItem.GetComponent<Wheel>(CId.Wheel);
                            var itemsWheelEvents = newItem.EnsureComponent<ItemEvents>(CId.ItemEvents);
                            var evt = new ItemEvents.Event {
                                id = ItemEventId.UpdateWheelRemainColors,
                            };
                            evt.options["color_count"] = wheelComp._colorCount;
                            evt.options["wheel_remain_colors"] = wheelComp.GetRemainColors();
                            itemsWheelEvents.events.Add(evt);
                        }
                        if(newItem.HasComponent(CId.Rotating)) {
                            // update rotation
                            var rotoComp = newItem.GetComponent<Rotating>(CId.Rotating);
                            var itemsRotoEvents = newItem.EnsureComponent<ItemEvents>(CId.ItemEvents);
                            var evt = new ItemEvents.Event {
                                id = ItemEventId.Rotate,
                            };
                            evt.options["direction"] = rotoComp.direction;
                            itemsRotoEvents.events.Add(evt);
                        }
					}
				}

				// now move everything on the pipe chain
				for (var j = pipeIndices.Count - 1; j >= 0; j--) {
					// Every field in the chain, not only those holding items, gets one Pipe_Move
					// event carrying its own fromeDir and toDir options.
					var pipeField = board.GetItemAt(LayerId.Fields, pipeIndices[j]);
					var pipeType = pipeField.GetComponent<PipeType>(CId.Pipe);
                    var itemsEvents = pipeField.EnsureComponent<ItemEvents>(CId.ItemEvents);
                    var evt = new ItemEvents.Event {
                        id = ItemEventId.Pipe_Move,
                    };
                    evt.options["fromeDir"] = pipeType.fromDirection;
                    evt.options["toDir"] = pipeType.toDirection;
                    itemsEvents.events.Add(evt);
				}
			}

			// find cycles and move them
			while(roots.Count > 0) {
				var pipeIndices = new List<int>();
				var rootIndex = roots[0];
				var root = board.GetItemAt(LayerId.Fields, rootIndex);
				var rootPipeDirection = root.GetComponent<PipeType>(CId.Pipe);
				var index = board.GetNeighborIndex(rootIndex, rootPipeDirection.toDirection);
				// For a cycle R to a to b and back to R, pipeIndices becomes R, a, b. The final
				// step back to R is not added again because R is already listed.
				pipeIndices.Add(rootIndex);
				pipeIndices.Add(index);
				roots.Remove(rootIndex);
				roots.Remove(index);
				// get cycle
				while(index != rootIndex) {
					var pipeField = board.GetItemAt(LayerId.Fields, index);
					var pipeType = pipeField.GetComponent<PipeType>(CId.Pipe);
					index = board.GetNeighborIndex(index, pipeType.toDirection);
					if(!pipeIndices.Contains(index)) {
						pipeIndices.Add(index);
						roots.Remove(index);
					}
				}

				// remove and move items to the board
				IList<Entity> entities = null;
				// As with chains, cells are processed last to first. The last cell's items are
				// only lifted off the board, each earlier cell's items move one cell forward, and
				// every field in the cycle gets a Pipe_Move event.
				for (var j = pipeIndices.Count - 1; j >= 0; j--) {
					var pipeField = board.GetItemAt(LayerId.Fields, pipeIndices[j]);
					var pipeType = pipeField.GetComponent<PipeType>(CId.Pipe);
					if (j == (pipeIndices.Count - 1)) {
						// first element remove items first
						// item that is added to this pipe
						entities = board.GetItemsAt(pipeIndices[j]);
						entities.Remove(board.GetItemAt(LayerId.Fields, pipeIndices[j]));
						RemoveItemsFromeBoard(entities);
					} else {
                        MoveAllItems(pipeIndices[j], pipeIndices[j + 1], pipeType.toDirection);
					}
                    var movedTo = board.GetItemAt(LayerId.Fields, pipeIndices[j]);
                    var pipeTypeToDir = movedTo.GetComponent<PipeType>(CId.Pipe);

                    var itemsEvents = movedTo.EnsureComponent<ItemEvents>(CId.ItemEvents);
                    var evt = new ItemEvents.Event {
                        id = ItemEventId.Pipe_Move,
                    };
                    evt.options["fromeDir"] = pipeTypeToDir.fromDirection;
                    evt.options["toDir"] = pipeTypeToDir.toDirection;
                    itemsEvents.events.Add(evt);
				}
                // The lifted items wrap around: they are placed at the root, pipeIndices[0], and
                // animated one cell from the last cell's screen position in that cell's
                // toDirection. With R, a, b, b's items go to R, while a's went to b and R's to a.
                var lastIndex = pipeIndices[0];
                var index0 = pipeIndices[pipeIndices.Count - 1];

                var pipeField0 = board.GetItemAt(LayerId.Fields, index0);
                var pipeType0 = pipeField0.GetComponent<PipeType>(CId.Pipe);

                for(var k = 0; k < entities.Count; k++) {
                    var entity = entities[k];
                    if (entity.HasComponent(CId.BoardPosition)) {
                        var boardPos = entity.GetComponent<BoardPosition>(CId.BoardPosition);
                        if (boardPos.layerId == LayerId.None) continue;

                        boardPos.index = lastIndex;
                        board.SetItemAt(boardPos.layerId, entity, lastIndex);

                        MoveItem(entity, index0, pipeType0.toDirection);
                    }
                }

			}
		}
	}
}
