/*
 * Destroys entities marked Recycle. For each one, it drops the entity from the hint list and
 * removes its view after the entity's DelayDestroy delay. It then strips all components and hands
 * the entity to the cache's DestroyEntity. FindAndDissolveCombos runs it before searching for
 * combos.
 */
using Entitas;
using strange.extensions.signal.impl;
using UnityEngine;
using Alsanor.Hex4;

namespace Alsanor.Hex4 {
	public class RecycleSystem : Hex4System {

		[Inject]
		public IEntityCache cache { get; set; }

        [Inject] public IHint hint { get; set; }

		[Inject, UsedImplicitly]
		public IRound round { get; set; }

		[Inject]
		public UpdateGameUISignal updateGameUI{ get; set; }

		[Inject]
		public AddMovesFlyUISignal addMovesFlyUI{ get; set; }

		[Inject, UsedImplicitly] public IBoard board { get; set; }

		protected override int[] GetTypeIds() {
			return new int[] { CId.Recycle };
		}

		protected override void Process(Entity item) {
			if (hint.hintedItems.Contains(item)) {
				hint.hintedItems.Remove(item);
			}
			if (item.HasComponent(CId.ViewComponent)) {
				ViewComponent viewComponent = item.GetComponent<ViewComponent>(CId.ViewComponent);
				if (viewComponent.view != null) {
					// As in RemoveAndScoreItem, an add-moves reward flies to the UI from just
					// above the cell before the view goes.
					if (item.HasComponent(CId.AddMovesByHit)) {
						var addMovesComponent = item.EnsureComponent<AddMovesComponent>( CId.AddMoves );
						var itemIndex = item.GetComponent<BoardPosition>( CId.BoardPosition ).index;
						Vector2 pos = board.GetScreenPos( itemIndex );
						pos.y += 1.4f;
						Vector3 screenPos = UICamera.mainCamera.ScreenToWorldPoint(Camera.main.WorldToScreenPoint(pos));
						screenPos.z = 0;

						addMovesFlyUI.Dispatch( screenPos, addMovesComponent.moves, round, updateGameUI );
						
						item.RemoveComponent(CId.AddMovesByHit);
					}

					var destroyDelay = item.EnsureComponent<Delay>( CId.DelayDestroy );
					viewComponent.view.Remove(destroyDelay.delay);
				}
			}
			// All components are removed before the entity is handed to the cache.
			item.RemoveAllComponents();
			cache.DestroyEntity(item);
		}
	}
}
