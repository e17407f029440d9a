/*
 * Runs the snake companion. Starting at the activated cell, it walks a random path through
 * adjacent eatable cells and eats each one with a growing delay, then spawns a snake item that
 * carries the path for its animation. Execute builds the path and calls EatItem for each step.
 * EatItem either triggers a collateral-delay item or hits the cover, item and field layers through
 * HitLayer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Entitas;
using UnityEngine;
using Alsanor.Utils;

namespace Alsanor.Hex4
{
	public class ActivateSnakeCompanion : ActivateCompanion
	{
		[Inject]
		public IEntityCache entityCache { get; set; }

		[Inject]
		public InitItemSignal initItem { get; set; }

		[Inject]
		public ISettings settings {get; set;}
		[Inject]
		public HitItemSignal hitItem {get;set;}
		[Inject]
		public IItemHelper itemHelper {get;set;}

		public override void Execute()
		{
			Entity entity = board.GetItemAt (LayerId.Items, activatedIndex);
			// The start cell must be eatable, not stop-destroying and not cover-constrained, or
			// the skill does nothing.
			if(!entity.HasComponent(CId.Eatable) || itemHelper.IsStopDestroying(activatedIndex) || itemHelper.IsCoverConstrain(activatedIndex)) {
				return;
			}
			skillType = CompanionTypeId.Snake;
			int nextIndex = activatedIndex;
			List<MoveStep> path = new List<MoveStep> ();
			int snakeMaxSteps = settings.snakeMaxSteps;
			EatItem (nextIndex, 0f);
			path.Add (new MoveStep {targetPosition = board.GetScreenPos (nextIndex), targetTime=0, direction=BoardNeighbors.NONE});
			List<int> visitedIndices = new List<int> ();
			visitedIndices.Add (nextIndex);
			for (int i = 0; i < snakeMaxSteps; i++)
			{
				List<int> neighbors = new List<int>(board.GetNeighborIndices(nextIndex));
				// Iterates backwards so that RemoveAt does not skip the entry after a removed one.
				for(int j=neighbors.Count-1 ; j>=0; j--) {
					Entity temp = board.GetItemAt (LayerId.Items, neighbors[j]); 
					if (!temp.HasComponent (CId.Eatable) || itemHelper.IsStopDestroying(neighbors[j]) || itemHelper.IsCoverConstrain(neighbors[j])) {
						neighbors.RemoveAt (j);
					}
				}
				if(neighbors.Count == 0) {
					break;
				}
				int randomNeighbor = SeededRandom.NextInt (neighbors.Count);
				int neighborIndex = neighbors [randomNeighbor];
				// Drops visited neighbors and draws again. If every neighbor is visited, a visited
				// index is left, and the check below ends the walk.
				while (visitedIndices.Contains(neighborIndex))
				{
					neighbors.Remove(neighborIndex);
					if (neighbors.Count > 0){
						randomNeighbor = SeededRandom.NextInt (neighbors.Count);
						neighborIndex = neighbors [randomNeighbor];
					}else {
						break;
					}
				}

				if(visitedIndices.Contains(neighborIndex)){
					break;
				}

				Vector2 position = board.GetScreenPos (neighborIndex);
				// Each step lands one step delay later: with a step delay of 0.2, the third step
				// is at 0.6.
				var targetTime = (i+1)*settings.snakeStepDelay;
				int direction = board.GetDirection (nextIndex, neighborIndex); 
				path.Add (new MoveStep {targetPosition = position, targetTime=targetTime, direction=direction});
				nextIndex = neighborIndex;
				visitedIndices.Add (nextIndex);
				EatItem (nextIndex, targetTime);
			}
			visitedIndices.Clear ();
			CreateSnakeItem (activatedIndex, path);
			ActivatedCompanion ();
			EnterHandleItemsPhase();
		}
		/// <summary>
		/// Creates the snake entity at the start cell, marks it for recycling and gives it an
		/// Activated event whose path option drives the movement.
		/// </summary>
		private void CreateSnakeItem(int index, List<MoveStep> path)
		{
			var entity = entityCache.CreateEntity ();
			initItem.Dispatch (entity, "n", index ,  new InitItemOptionsVO(){initFromLevelData = false} );
			entity.AddComponent (CId.Recycle);
			var itemEvents = entity.EnsureComponent<ItemEvents> (CId.ItemEvents);
			var activatedEvent = new ItemEvents.Event { id = ItemEventId.Activated };
			activatedEvent.options["path"] = path;
			itemEvents.events.Add (activatedEvent);

		}
		/// <summary>
		/// Removing Eatable keeps this cell from being picked again. Every entity in the cell gets
		/// the step time as its base event delay.
		/// </summary>
		private void EatItem(int boardIndex, float targetTime) 
		{
			var entity = board.GetItemAt (LayerId.Items, boardIndex); 
			entity.RemoveComponent (CId.Eatable);
			var entities = board.GetItemsAt (boardIndex);
			foreach (var e in entities) {
				var delay = e.EnsureComponent<Delay>(CId.ItemEventsBaseDelay);
				delay.delay = targetTime;
			}
			// Items with CollateralDelay are triggered rather than destroyed, and auto-merging is
			// blocked for them.
			if(entity.HasComponent(CId.CollateralDelay)) {
				var itemEvents = entity.EnsureComponent<ItemEvents> (CId.ItemEvents);
				var triggeredEvent = new ItemEvents.Event { id = ItemEventId.Triggered };
				triggeredEvent.AddBaseDelay(entity);
				itemEvents.events.Add (triggeredEvent);
				entity.EnsureComponent(CId.Triggered);
				entity.PreventComponent(CId.AutoMerging);
				
			}
			else {
				var coverEntity = board.GetItemAt (LayerId.Covers, boardIndex);
				HitLayer(LayerId.Covers, boardIndex, targetTime, true);
				HitLayer(LayerId.Items, boardIndex, targetTime, true);
				HitLayer(LayerId.Fields, boardIndex, targetTime, true);
			}
		}

		private void HitLayer(LayerId layer, int boardIndex, float targetTime, bool destroy)
		{
			var item = board.GetItemAt (layer, boardIndex);
			hitItem.Dispatch (item, destroy);
		}
	}
}
