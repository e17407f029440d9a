/*
 * Takes an item off the board, puts something in its place, and marks the item for removal and
 * scoring. If spawning is requested and the item carries SpawnItem, a spawn signal supplies the
 * replacement. Otherwise a placeholder suited to its layer is created. The item then gets
 * ToBeRemoved, a RegisterObjective of at least 1 and, unless PreventScoring is set, ToBeScored.
 * With removeView, its view is detached and removed after its DelayDestroy delay, after first
 * flying any add-moves reward to the UI.
 */
using System;
using System.Collections.Generic;
using Entitas;
using strange.extensions.command.impl;
using strange.extensions.signal.impl;
using UnityEngine;
using Alsanor.Hex4;

namespace Alsanor.Hex4 {
	public class RemoveAndScoreItemSignal : Signal<Entity, RemoveAndScoreItem.Options>
	{
	}

	public class RemoveAndScoreItem : Command
	{
		public class Options 
		{
			public bool removeView;
			public bool spawnItem;
		}

		[Inject]
		public Entity item { get; set; }

		[Inject]
		public Options options { get; set; }

		[Inject]
		public IEntityCache repo { get; set; }

		[Inject]
		public IBoard board { get; set; }
		
		[Inject]
		public IItemFactory itemFactory { get; set; }
		
		[Inject]
		public SpawnItemSignal spawnItemSignal { get; set; }
		
		[Inject]
		public CustomSpawnItemSignal customSpawnItemSignal { get; set; }
		
		[Inject, UsedImplicitly]
		public IRound round { get; set; }

		[Inject]
		public UpdateGameUISignal updateGameUI{ get; set; }

		[Inject]
		public AddMovesFlyUISignal addMovesFlyUI{ get; set;}

		public override void Execute() 
		{
			var boardPosition = item.GetComponent<BoardPosition>( CId.BoardPosition );
			var index = boardPosition.index;
			var layerId = boardPosition.layerId;

			if ( options.spawnItem && item.HasComponent( CId.SpawnItem ) ) {
				var itemType = item.GetComponent<ItemType>( CId.ItemType );

				// Question items get a base delay of 0.6 before the spawn signal goes out, so
				// spawn code reading ItemEventsBaseDelay sees it.
				if ( itemType.id == ItemTypeId.Question ) {
					var itemDelay = item.EnsureComponent<Delay>( CId.ItemEventsBaseDelay );
					itemDelay.delay = 0.6f;
				}

				// An item with a SpawnSet goes to the custom spawn signal with that set's name.
				// Otherwise the plain spawn signal is used.
				if( item.HasComponent( CId.SpawnSet ) ) {
					var spawnSet = item.GetComponent<SpawnSet>( CId.SpawnSet );

					customSpawnItemSignal.Dispatch( index, item, spawnSet.spawnSetName );
				}
				else {
					spawnItemSignal.Dispatch( index, item );
				}
			} else {
				var newItem = repo.CreateEntity();
				if ( layerId == LayerId.Items ) {
					itemFactory.InitEmptyItem( newItem, index, layerId );
				} else if ( layerId == LayerId.Fields ) {
					itemFactory.InitNormalField( newItem, index );
					// Replacing a field also turns a None or Window item above it into an empty
					// item.
					HandleContainedItem(index);

					var item_Delay = item.GetComponent<Delay>( CId.ItemEventsBaseDelay  );
					var itemDelay  = (item_Delay != null) ? item_Delay.delay : 0f;

					newItem.RemoveComponent( CId.AddItemView );
					var itemType = item.GetComponent<ItemType>( CId.ItemType );
					if( itemType != null ) {
						// The new field's view waits for the removed item's base delay.
						// BackgroundField and Creator items are the exception, and their
						// replacement appears at once.
						if( itemType.id == ItemTypeId.BackgroundField || itemType.id == ItemTypeId.Creator ) {
							itemDelay = 0f;
						}
					}

					var delayedAddItemView = newItem.AddComponent<DelayedAddItemView>( CId.DelayedAddItemView );
					delayedAddItemView.timeLeft = itemDelay;
				} else {
					itemFactory.InitNoneItem( newItem, index, layerId );
				}
				board.SetItemAt(layerId, newItem, index, false);
			}
			
			item.PreventComponent( CId.Damage );
			item.EnsureComponent( CId.ToBeRemoved );
			var reg = item.EnsureComponent<RegisterObjective>( CId.RegisterObjective );

			// Keeps a positive amount and lifts 0, as given to spawned items, to 1. For example, 0
			// becomes 1 and 3 stays 3.
			reg.amount = Math.Max( 1, reg.amount );
			if( !item.HasComponent(CId.PreventScoring) ) {
				item.EnsureComponent<ToBeScored>( CId.ToBeScored );
			}

			if ( options.removeView && item.HasComponent( CId.ViewComponent ) ) {
				item.PreventComponent( CId.AddItemView );
				ViewComponent viewComponent = item.RemoveComponent<ViewComponent>( CId.ViewComponent );
				if ( viewComponent.view != null ) {
					if (item.HasComponent(CId.AddMovesByHit)) {
						var addMovesComponent = item.EnsureComponent<AddMovesComponent>( CId.AddMoves );
						var itemIndex = item.GetComponent<BoardPosition>( CId.BoardPosition ).index;
						Vector2 pos = board.GetScreenPos( itemIndex );
						// Places the fly-out 1.4 world units above the cell, then maps world to
						// screen to UI-camera world, with z reset to 0.
						pos.y += 1.4f;
						Vector3 screenPos = UICamera.mainCamera.ScreenToWorldPoint(Camera.main.WorldToScreenPoint(pos));
						screenPos.z = 0;

						addMovesFlyUI.Dispatch( screenPos,addMovesComponent.moves,round, updateGameUI );

						item.RemoveComponent(CId.AddMovesByHit);
					}

					var destroyDelay = item.EnsureComponent<Delay>( CId.DelayDestroy );
					viewComponent.view.Remove(destroyDelay.delay);
				}
			}
		}

		/// <summary>
		/// Re-initialises the items-layer entity at index as an empty item when its type is None or
		/// Window. Other types, and entities without ItemType, are left alone.
		/// </summary>
		private void HandleContainedItem(int index)
		{
			Entity itemAtIndex = board.GetItemAt( LayerId.Items, index );
			if (itemAtIndex.HasComponent(CId.ItemType)) {
				var ItemTypeIdAtIndex = itemAtIndex.GetComponent<ItemType>( CId.ItemType ).id;
				if (ItemTypeId.None == ItemTypeIdAtIndex || ItemTypeId.Window == ItemTypeIdAtIndex) {
					// check for Window will only be necessary as long as we have support for both "None" and "Window".
					itemFactory.InitEmptyItem(itemAtIndex, index, LayerId.Items);
				}
			}
		}

	}
}
