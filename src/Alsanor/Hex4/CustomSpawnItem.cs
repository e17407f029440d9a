/*
 * Replaces a removed item at a board index with an item drawn from a named spawning set in the
 * game configuration. Execute looks up the set, rolls one entry with GetSpawningItem, and branches
 * on the entry's type code to build the new item and, for some codes, a cover or a reworked field
 * at the same index. Every entity it creates or reworks goes through AddDelay, which swaps
 * immediate view creation for a timer when the removed item has a positive base delay. Apart from
 * the plain gems, those entities get a RegisterObjective of 0. The companion flag is copied onto
 * the new entities in every branch except "CC".
 */
using Entitas;
using strange.extensions.command.impl;
using UnityEngine;
using Alsanor.Hex4;
using Alsanor.Utils;

namespace Alsanor.Hex4 {
	public class CustomSpawnItem : Command {

		[Inject]
		public int index { get; set; }

		[Inject]
		public Entity item { get; set; }
		
		[Inject]
		public string spawningSetName { get; set; }

		[Inject]
		public IEntityCache repo { get; set; }
		
		[Inject]
		public InitItemSignal initItem { get; set; }

		[Inject]
		public IBoard board { get; set; }

		[Inject]
		public IGameConfig gameConfig { get; set; }

		[Inject]
		public ILevel level { get; set; }

		[Inject]
		public IItemFactory itemFactory { get; set; }

		[Inject, UsedImplicitly]
		public IRound round { get; set; }

		public override void Execute() {
			var spawningSet = gameConfig.GetSpawiningSet( spawningSetName );
			// Read from the removed item before any new entity exists, so the flag carries over
			// into the branches that copy it.
			bool hasCompanionCharacterItem = item.HasComponent( CId.Companion_Skill_Add );
			// A missing set or an empty item list spawns nothing, and GetSpawningItem is never
			// reached with an empty list.
			if( spawningSet != null && spawningSet.items.Count > 0 ) {
				var spawningItem = GetSpawningItem( spawningSet );
				
				if( spawningItem != null ) {
					// Base delay of the removed item. If it is null or not above 0, AddDelay
					// leaves the new entities' AddItemView in place.
					var delayComponent = item.GetComponent<Delay>( CId.ItemEventsBaseDelay );
					if(spawningItem.type == "#") {	// nobelStone spawn
						var newItem = repo.CreateEntity();
						var color = item.GetComponent<ItemColor>( CId.ItemColor ).id;
						itemFactory.InitNormalGem( newItem, index, color );
						AddDelay( newItem, delayComponent );
						board.SetItemAt( LayerId.Items, newItem, index );
						if( hasCompanionCharacterItem )
							newItem.EnsureComponent( CId.Companion_Skill_Add );

						var cover = board.GetItemAt( LayerId.Covers, index );
						if( !cover.HasComponent(CId.NotBeReplacedBySpawnItem) ) { // don't replace farm tiles with cages
							var newCover = repo.CreateEntity();
							var topward = false;
							itemFactory.InitCagedCover( newCover, index, topward, spawningItem.hitpoints, string.Empty );
							
							AddDelay( newCover, delayComponent );
		
							board.SetItemAt( LayerId.Covers, newCover, index );
							// Amount 0 here is lifted to 1 by RemoveAndScoreItem when this cover
							// is later removed.
							var reg = newCover.AddComponent<RegisterObjective>( CId.RegisterObjective );
							reg.amount = 0;

							if( hasCompanionCharacterItem )
								newCover.EnsureComponent( CId.Companion_Skill_Add );
						}
					} 
					else if(spawningItem.type == "J") {	// jewel nobelStone spawn
						var newItem = repo.CreateEntity();
						var color = item.GetComponent<ItemColor>( CId.ItemColor ).id;
						itemFactory.InitNormalGem( newItem, index, color );
						AddDelay( newItem, delayComponent );
						board.SetItemAt( LayerId.Items, newItem, index );
						if( hasCompanionCharacterItem )
							newItem.EnsureComponent( CId.Companion_Skill_Add );

						var cover = board.GetItemAt( LayerId.Covers, index );
						if( !cover.HasComponent(CId.NotBeReplacedBySpawnItem) ) { // don't replace farm tiles with cages
							var newCover = repo.CreateEntity();
							var topward = false;
							itemFactory.InitTapeCover( newCover, index, topward, spawningItem.hitpoints, string.Empty );

							AddDelay( newCover, delayComponent );

							board.SetItemAt( LayerId.Covers, newCover, index );
							var reg = newCover.AddComponent<RegisterObjective>( CId.RegisterObjective );
							reg.amount = 0;

							if( hasCompanionCharacterItem )
								newCover.EnsureComponent( CId.Companion_Skill_Add );
						}
					}
					else if(spawningItem.type == "CC") {
						// An empty item fills the items layer. The field already at this index is
						// re-initialised in place as a creator field with the entry's hitpoints,
						// so no new field entity is created.
						var emptyItem = repo.CreateEntity();
						itemFactory.InitEmptyItem( emptyItem, index, LayerId.Items );
						AddDelay( emptyItem, delayComponent );
						board.SetItemAt( LayerId.Items, emptyItem, index );

						var field = board.GetItemAt( LayerId.Fields, index );
						itemFactory.InitCreatorFields( field, index, false, spawningItem.hitpoints );
						AddDelay( field, delayComponent );

						var reg = field.AddComponent<RegisterObjective>( CId.RegisterObjective );
						reg.amount = 0;
					} else if(spawningItem.type == "g") {
						var newItem = repo.CreateEntity();
						var color = item.GetComponent<ItemColor>( CId.ItemColor ).id;
						// The cannon gem takes the removed item's color and a fixed counter of 7.
						var MaxCounterBeforeShoot = 7;
						itemFactory.InitCannonGem( newItem, index, color, MaxCounterBeforeShoot  );
						AddDelay( newItem, delayComponent );
						board.SetItemAt( LayerId.Items, newItem, index );

						var reg = newItem.AddComponent<RegisterObjective>( CId.RegisterObjective );
						reg.amount = 0;
						if( hasCompanionCharacterItem )
							newItem.EnsureComponent( CId.Companion_Skill_Add );
					} else if(spawningItem.type == "c") {
						var newItem = repo.CreateEntity();
						var color = item.GetComponent<ItemColor>( CId.ItemColor ).id;
						itemFactory.InitClimber( newItem, index, color );
						AddDelay( newItem, delayComponent );
						board.SetItemAt( LayerId.Items, newItem, index );

						var reg = newItem.AddComponent<RegisterObjective>( CId.RegisterObjective );
						reg.amount = 0;
						if( hasCompanionCharacterItem )
							newItem.EnsureComponent( CId.Companion_Skill_Add );
						}
					else {
						// Any other type code goes to InitItemSignal with the entry's hitpoints
						// and initFromLevelData set to false.
						var newItem = repo.CreateEntity();
						initItem.Dispatch( newItem, spawningItem.type, index, new InitItemOptionsVO() { hitpoints = spawningItem.hitpoints, initFromLevelData = false } );

						AddDelay( newItem, delayComponent );
		
						board.SetItemAt( LayerId.Items, newItem, index );
						var reg = newItem.AddComponent<RegisterObjective>( CId.RegisterObjective );
						reg.amount = 0;
						if( hasCompanionCharacterItem )
							newItem.EnsureComponent( CId.Companion_Skill_Add );
					}
				}
			}
		}

		/// <summary>
		/// Does nothing for a null delay or one of 0 or less. Otherwise it removes AddItemView and
		/// adds a DelayedAddItemView that counts down from the delay; for example, a delay of 0.6
		/// gives timeLeft 0.6.
		/// </summary>
		private static void AddDelay( Entity item, Delay delayComponent ) {
			if( delayComponent != null && delayComponent.delay > 0f ) {
				item.RemoveComponent( CId.AddItemView );
				var delayedAddItemView = item.AddComponent<DelayedAddItemView>( CId.DelayedAddItemView );
				delayedAddItemView.timeLeft = delayComponent.delay; 
			}
		}

		/// <summary>
		/// Weighted pick: rolls 0 to max-1, where max is the last entry's accumulatedProbability,
		/// and returns the first entry whose accumulated value exceeds the roll. With 30, 80 and
		/// 100, a roll of 45 skips the first entry and returns the second. Each call takes one draw
		/// from the shared SeededRandom.
		/// </summary>
		private static GameConfig.SpawingItem GetSpawningItem( GameConfig.SpawingSet spawningSet ) 
		{
			var maxProbabilty = spawningSet.items[spawningSet.items.Count-1].accumulatedProbability;
			var interval = SeededRandom.NextInt( maxProbabilty );

			GameConfig.SpawingItem spawningItem = null;
			foreach( var item in spawningSet.items ) {
				// The roll is always below the last entry's value, so some entry matches whenever
				// that value is positive. If it is 0, the roll is 0, nothing matches and null is
				// returned.
				if( interval < item.accumulatedProbability ) {
					spawningItem = item;

					break;
				}
			}

			return spawningItem;
		}
	}
}
