using strange.extensions.command.impl;
using System;
using UnityEngine;
using Entitas;

namespace Alsanor.Hex4 {
	/// <summary>
	/// Paints the current brush onto the tapped cell, then adjusts the other layers of that cell to
	/// match.
	/// </summary>
	public class HandleEditorTapInput : Command {

		[Inject]
		public int index { get; set; }

		[Inject]
		public ILevelEditor editor { get; set; }

		[Inject]
		public InitItemSignal initItem { get; set; }

		[Inject]
		public ResetItemSignal resetItem { get; set; }

		[Inject]
		public IEntityCache cache { get; set; }

		[Inject]
		public IBoard board { get; set; }

		[Inject]
		public IGamePhases phases { get; set; }

		[Inject]
		public IItemFactory factory { get; set; }

		[Inject]
		public ILevel level { get; set; }

		[Inject]
		public IGameConfig gameConfig { get; set; }


		public override void Execute() {
			// Taps outside editor input or on invisible cells are ignored.
			if( phases.currentType == PhaseType.EditorInput 
				&& !board.IsInvisible( index ) ) {

				BrushData brush = editor.currentBrush;

				LayerId layerId = brush.layerId;
				string typeId = brush.typeId;

				// order here is important since resulting setItem(space) seems
				// to override the old layer?!
				int gx = board.GetGridX( index );
				int gy = board.GetGridY( index );
			
				SetItemAt( layerId, typeId, index, brush.hitpoints, brush.color, brush.options );

				// A 'C' field gets a '-' spawnpoint item, an 'A' field a random 'o' item.
				if( layerId == LayerId.Fields ) {
					if( typeId == "C" ) {
						SetItemAt( LayerId.Items, "-" /* spawnpoint*/, index, hitpoints: '0', colorChar: ' ' );
					} else if ( typeId == "O" ) {
						String types = level.GetFromLayer( "items", "types", gx, gy );
						// this is a bit of hardcoded magic; but it seems to be the easiest way;
						// ie. we assume the "Empty" is already placed and we don't want to 
						// replace it with a new "Empty" but rather just add the arrow to it
						if( types == "+" || types == "-" ) {
							SetItemAt( LayerId.Items, "*" /*arrow*/, index, '1' /*direction*/, '?'/* left */ );
						} 
					} else if ( typeId == "A" ) {
						SetItemAt( LayerId.Items, "o" /*random*/, index, hitpoints: '0', colorChar:' ' );
					}
				} else if ( layerId == LayerId.Items ) {
					// check if we really need to overwrite the current field
					string fieldType = level.GetFromLayer( "fields", "types", gx, gy );
					// Items in this list need an open field: a '-', 'C' or 'A' field under them
					// becomes 'O'.
					string[] fieldOverrideBlackList = new string[]{"*", "=", "V", "b", "s", "r", "B", "S", "R", "Z", "Y", "X", "W", "!", "|", ":", "d", "c", "M", "t", "p", "q"};
					if( Array.IndexOf( fieldOverrideBlackList, typeId ) >= 0 ) {					
						if( fieldType == "-" || fieldType == "C" || fieldType == "A" ) {
							SetItemAt( LayerId.Fields, "O", index, hitpoints:'0', colorChar:' ' );
						}
					}

					// if they place a spawner, place a open field beneath it automatically
					if( typeId == "+" || typeId == "-" || typeId == "G" ) {
											
						SetItemAt( LayerId.Fields, "-" /*closed*/, index, hitpoints: '0', colorChar: ' ' );
						// Portal covers are kept; any other cover is cleared to '-'.
						Entity cover = board.GetItemAt( LayerId.Covers, index );
						ItemTypeId typeOfCover = cover != null && cover.HasComponent(CId.ItemType) ? cover.GetComponent<ItemType>(CId.ItemType).id : ItemTypeId.None;
						if( typeOfCover != ItemTypeId.PortalEntrance && typeOfCover != ItemTypeId.PortalExit ) { 
							SetItemAt( LayerId.Covers, "-", index, hitpoints: '0', colorChar: ' ' );
						}
					}

					if( typeId == "$" ) { 
						// at first ensure it has a boss as name if not take arbitrary
						if( String.IsNullOrEmpty( level.bossName ) ) {
							// Falls back to the first configured boss, so the bosses list must not
							// be empty.
							level.bossName = gameConfig.bosses[0].name;
						}

						// find the boss for the current tap item
						BossData boss = gameConfig.GetBoss( level.bossName );
						// NONE marks the anchor cell, which already holds the '$'; every other
						// offset gets a '%' part.
						foreach( int offset in boss.partOffsets ) {
							if( offset != BoardNeighbors.NONE ) {
								int idx = board.GetNeighborIndex( index, offset );		
								// set the upperbody to the right of the lower part
								SetItemAt( LayerId.Items, "%", idx, '0', ' ' );
							}
						}
					}						

					// if they place the Big Bug Boss at first ensure it's entity is
					// correctly defined. Just for fun we place the upperbody nearby as well....
					if( typeId == "￥" ) { 
						// The three cells south-west, south and south-east of the anchor get 'E'
						// parts.
						int [] offsets = new int[]{ BoardNeighbors.NONE, 
												BoardNeighbors.SOUTH_WEST, 
												BoardNeighbors.SOUTH, 
												BoardNeighbors.SOUTH_EAST };
						foreach( int offset in offsets ) {
							if( offset != BoardNeighbors.NONE ) {
								int idx = board.GetNeighborIndex( index, offset );	
								SetItemAt( LayerId.Items, "E", idx, '0', ' ' );
							}
						}
					}
				} else if ( layerId == LayerId.Covers ) {
					// we remove a field if someone puts a cover on it
					if( typeId == "p" || typeId == "P" || typeId == "V" ) { 
						
						SetItemAt( LayerId.Fields, "-" /*closed*/, index, hitpoints: '0', colorChar: ' ' );
						// A Blocking item stays; anything else is cleared to '-'.
						Entity blocker = board.GetItemAt( LayerId.Items, index );
						ItemTypeId typeOfBlocker = blocker != null && blocker.HasComponent(CId.ItemType) ? blocker.GetComponent<ItemType>(CId.ItemType).id : ItemTypeId.None;
						if( typeOfBlocker != ItemTypeId.Blocking ) { 
							SetItemAt( LayerId.Items, "-", index, hitpoints: '0', colorChar: ' ' );
						}
					}
				}

			}

		}
			
		/// <summary>
		/// Replaces one layer cell in level data and board: the old entity is reset and removed
		/// before a new one is created and stored.
		/// </summary>
		void SetItemAt( LayerId layerId, string typeId, int i, char hitpoints = '0', char colorChar = ' ', char optionsChar = '-' ) {

			// first clean up the old entity
			Entity oldEntity = board.GetItemAt( layerId, i );
			resetItem.Dispatch( oldEntity );
			board.RemoveItem( layerId, i );

			// set up a new entity with the new setting and store it
			Entity entity = cache.CreateEntity();

			int gridX = board.GetGridX( i );
			int gridY = board.GetGridY( i );

			string hitpointsStr = hitpoints.ToString();
			string colorStr = colorChar.ToString(); 
			string optionsStr = optionsChar.ToString(); 

			switch (layerId) {
				case LayerId.Fields:
					level.SetToLayer( "fields", "hitpoints", gridX, gridY, hitpointsStr );
					level.SetToLayer( "fields", "types", gridX, gridY, typeId );
					level.SetToLayer( "fields", "options", gridX, gridY, optionsStr ); // last dir
					// Fields keep their previous color when it is '-'; items always write theirs.
					if( !String.IsNullOrEmpty( colorStr ) && colorStr != "-" ) {
						level.SetToLayer( "fields", "colors", gridX, gridY, colorStr );
					}
					factory.InitField( entity, typeId, i, true );
					break;

				case LayerId.Items:
					level.SetToLayer( "items", "hitpoints", gridX, gridY, hitpointsStr );
					level.SetToLayer( "items", "types", gridX, gridY, typeId );
					level.SetToLayer( "items", "colors", gridX, gridY, colorStr );
					level.SetToLayer( "items", "options", gridX, gridY, optionsStr ); 
					// Cells are written first, since the item is initialised with
					// initFromLevelData set.
					initItem.Dispatch( entity, typeId, i, 
						new InitItemOptionsVO() {
							initFromLevelData = true,
						});
					break;

				case LayerId.Covers:
					level.SetToLayer( "covers", "hitpoints", gridX, gridY, hitpointsStr );
					level.SetToLayer( "covers", "types", gridX, gridY, typeId );
					level.SetToLayer( "covers", "options", gridX, gridY, optionsStr ); 
					factory.InitCover( entity, typeId, i, true );
					break;
			}

			board.SetItemAt( layerId, entity, i, false );
		}
	}

}
