/*
 * Builds board items as entities. Each public Init method takes an Entity and a board cell index
 * and stores them in the shared _item and _index fields. Most of them then dispatch the reset
 * signal and attach the components, serialization codes, view events and prefab path that make up
 * one item kind. The protected helpers act on whatever _item and _index currently hold, so a
 * helper sequence must run inside one Init call without another Init call in between. Values such
 * as hitpoints, colors, options, directions and box letters are read from the level's layer grid
 * through GetStringFromLevel. InitCover, InitField and InitTutorial route one-character level
 * codes to the matching Init method.
 */
using UnityEngine;
using System;
using Entitas;
using strange.extensions.injector.api;
using System.Collections.Generic;
using Alsanor.Utils.Math;
using Alsanor.Utils;
using Alsanor.Hex4;
using GAF;
using Newtonsoft.Json;

namespace Alsanor.Hex4
{
	/// <summary>
	/// The instance is stateful. _item and _index are overwritten at the start of every Init method
	/// and read by every helper, so one instance builds one item at a time. The injected properties
	/// supply board geometry, level data, tuning values, color tables and the reset signal.
	/// </summary>
	public class ItemFactory : IItemFactory
	{
		#region ItemFactory

		#region Fields

		/// <summary>
		/// Converts a cell index into grid X and Y, converts those into screen coordinates, and
		/// supplies the scroll offset that GetStringFromLevel adds to the level column.
		/// </summary>
		[Inject]
		public IBoard board { get; set; }

		/// <summary>
		/// Source of layer cell strings through GetFromLayer and of levelNum, which InitBoss and
		/// the integer parse log both use.
		/// </summary>
		[Inject]
		public ILevel level { get; set; }

		/// <summary>
		/// Tuning values read by the Init methods: destroy delay base, score amounts, bomb
		/// explosion amount, whether bombs clear all layers, and the treasure box blood count.
		/// </summary>
		[Inject]
		public ISettings settings{ get; set; }

		/// <summary>
		/// Translates a LayerId into the key the level data uses for that layer before any cell
		/// lookup.
		/// </summary>
		[Inject]
		public ILayerMap layerMap { get; set; }

		/// <summary>
		/// Sent by Reset with the current entity, before the calling Init method adds its
		/// components.
		/// </summary>
		[Inject]
		public ResetItemSignal resetItem { get; set; }

		/// <summary>
		/// Turns a ColorId into the serialized color code and into the sprite id that several
		/// prefab paths and layers are built from.
		/// </summary>
		[Inject]
		public IColors colors { get; set; }

		/// <summary>
		/// Queried only by InitBoss, with level.levelNum - 1, to find an optional custom boss
		/// entry.
		/// </summary>
		[Inject]
		public ICustomLevelDic customlevelDic {get;set;}


		/// <summary>
		/// Entity every helper writes to. Set as the first step of each Init method and left
		/// pointing at the last item built.
		/// </summary>
		Entity _item { get; set; }

		/// <summary>
		/// Board cell index read by AddBoardPosition, AddScreenPosition and the level lookup
		/// helpers. The boost Init methods do not set it. They call only Reset and AddItemView, and
		/// neither reads it.
		/// </summary>
		int _index { get; set; }

		#endregion

		#region Setup
		/// <summary>
		/// Sets the ItemType id and then the matching destroy delay, so every item that gets a type
		/// also gets a DelayDestroy component. Init methods that skip this call, such as the exit,
		/// normal, magnet, pipe and switcher fields, the converter cover and the view-only effect
		/// items, get neither component.
		/// </summary>
		protected void AddItemType(ItemTypeId type)
		{
			_item.EnsureComponent<ItemType>(CId.ItemType).id = type;
			AddItemDelayDestroy(type);	
		}
			
		protected void AddMarkLevel(int level)
		{
		}


		/// <summary>
		/// The base delay is settings.phaseCrossDuration, adjusted by type. The shortened cases are
		/// clamped at zero. With a base of 0.3, BackgroundField gets 0.8, Bullet 0.18, Bomb and
		/// Rainbow 0.28, and every other type keeps 0.3. With a base of 0.1, Bullet gets max(0,
		/// -0.02) = 0.
		/// </summary>
		protected void AddItemDelayDestroy(ItemTypeId type)
		{

			float duration = settings.phaseCrossDuration;
			switch (type)
			{
				case ItemTypeId.BackgroundField:
					duration += 0.5f;
					break;
				case ItemTypeId.Bullet:
					duration = Mathf.Max(0, duration - 0.12f);
					break;
				case ItemTypeId.Bomb:
				case ItemTypeId.Rainbow:
					duration = Mathf.Max(0, duration - 0.02f);
					break;
			}
			 
			// The delay lives in the DelayDestroy slot of a Delay component, so other Delay slots
			// on the same entity are not touched.
			_item.EnsureComponent<Delay>(CId.DelayDestroy).delay = duration;
		}

		/// <summary>
		/// Shared by the fixed-value path and the level-driven path. AddHitpointsFromLevel calls
		/// this after parsing the cell.
		/// </summary>
		protected void AddHitpoints(int amount)
		{
			Hitpoints component = _item.AddComponent<Hitpoints>(CId.Hitpoints);
			component.amount = amount;
		}

		/// <summary>
		/// Writes the bonus move count into the AddMoves component. GetMovesFromLevel and
		/// InitAddMoves both route through here.
		/// </summary>
		protected void AddMoves(int moves)
		{
			AddMovesComponent component = _item.EnsureComponent<AddMovesComponent>(CId.AddMoves);
			component.moves = moves;
		}

		/// <summary>
		/// Reads the options cell of the given layer at _index as an integer and casts it to
		/// ColorId. Nothing is attached to the item here; the caller stores the result. Empty or
		/// non-numeric text comes back from GetIntFromLevel as 0, which becomes ColorId 0.
		/// </summary>
		protected ColorId AddColorFromOption(LayerId layerID)
		{
			var color = (ColorId)GetIntFromLevel(layerID, "options", _index);
			return color;
		}

		/// <summary>
		/// Parses the layer's hitpoints cell, attaches it as Hitpoints and returns it. The caller
		/// reuses the value to serialize it and to send it to the view. Unparsable text yields 0
		/// hitpoints.
		/// </summary>
		protected int AddHitpointsFromLevel(LayerId layerId)
		{
			var hitpoints = GetIntFromLevel(layerId, "hitpoints", _index);
			AddHitpoints(hitpoints);
			return hitpoints;
		}

		/// <summary>
		/// Same pattern as AddHitpointsFromLevel for moves, but it reads the options cell, because
		/// the level stores the move count there.
		/// </summary>
		protected int GetMovesFromLevel(LayerId layerId)
		{
			var moves = GetIntFromLevel(layerId, "options", _index);
			AddMoves(moves);
			return moves;
		}

		/// <summary>
		/// Records which layer and cell the item occupies. The index stored is _index, so this must
		/// follow the assignment at the top of each Init method.
		/// </summary>
		protected void AddBoardPosition(LayerId layerId)
		{
			BoardPosition boardPosition = _item.AddComponent<BoardPosition>(CId.BoardPosition);
			boardPosition.layerId = layerId;
			boardPosition.index = _index;
		}

		/// <summary>
		/// Computes the starting screen point from the cell's grid coordinates through board. X
		/// uses only grid X, while Y is given both grid Y and grid X. Then it adds the
		/// UpdateScreenPosition component, which carries no data.
		/// </summary>
		protected void AddScreenPosition()
		{
			ScreenPosition screenPosition = _item.AddComponent<ScreenPosition>(CId.ScreenPosition);
			screenPosition.x = board.GetScreenX(board.GetGridX(_index));
			screenPosition.y = board.GetScreenY(board.GetGridY(_index), board.GetGridX(_index));
			_item.AddComponent(CId.UpdateScreenPosition);
		}

		/// <summary>
		/// Describes one sprite layer for the view: sprite id, board layer, culling layer, optional
		/// color and the useSpreteId flag. The culling layer is 0 unless given; the magnet field
		/// passes 9. Color is null by default. The colored special gem methods pass true for the
		/// flag. UpdateLayer is ensured afterwards so the change is picked up.
		/// </summary>
		protected void AddLayer(string spriteId, LayerId layerId, int cullingLayer = 0, Vector4<float> color = null, bool use = false)
		{
			BoardItemLayer layer = _item.EnsureComponent<BoardItemLayer>(CId.BoardItemLayer);
			layer.id = layerId;
			layer.spriteId = spriteId;
			layer.color = color;
			layer.cullingLayer = cullingLayer;
			layer.useSpreteId = use;
			_item.EnsureComponent(CId.UpdateLayer);
		}

		/// <summary>
		/// Stores amount times factor, truncated toward zero by the int cast. Amount 45 with factor
		/// 1.5 gives 67.5, stored as 67. The default factor 1 keeps the amount unchanged.
		/// </summary>
		protected void AddScoreValue(int amount, float factor= 1f)
		{
			ScoringValue score = _item.AddComponent<ScoringValue>(CId.ScoringValue);
			score.amount = (int)(amount*factor);
		}

		/// <summary>
		/// Writes one key into the item's Serialization data and replaces any earlier value under
		/// that key. The Init methods use the keys types, colors and hitpoints.
		/// </summary>
		protected void AddSerialization(string key, string value)
		{
			Serialization serialization = _item.EnsureComponent<Serialization>(CId.Serialization);
			serialization.data[key] = value;
		}

		/// <summary>
		/// Records the prefab path in ViewComponent and adds the AddItemView component. The default
		/// path is the static board item prefab, which InitMagnetField also passes explicitly.
		/// </summary>
		protected void AddItemView(string prefabId = "Prefabs/Game/Items/StaticBoardItem")
		{
			ViewComponent viewComponent = _item.AddComponent<ViewComponent>(CId.ViewComponent);
			viewComponent.prefabId = prefabId;
			_item.AddComponent(CId.AddItemView);
		}

		/// <summary>
		/// Appends an Idle event to the item's event list. The special gem Init methods call this
		/// just before setting their sprite layer.
		/// </summary>
		protected void RunIdleAnimation()
		{
			ItemEvents itemEvents = _item.EnsureComponent<ItemEvents>(CId.ItemEvents);
			ItemEvents.Event newEvent = new ItemEvents.Event
				{
					id = ItemEventId.Idle
				};
			itemEvents.events.Add(newEvent);
		}

		/// <summary>
		/// Queues a HitpointsChanged event whose options hold the same starting value under both
		/// hitpoints and hitpointsStart. A three-hit cover sends 3 and 3.
		/// </summary>
		protected void InitializeHitpointsView(int hitpoints)
		{
			var options = new Dictionary<string, object>();
			options.Add("hitpoints", hitpoints);
			options.Add("hitpointsStart", hitpoints);
			ItemEvents itemEvents = _item.EnsureComponent<ItemEvents>(CId.ItemEvents);
			ItemEvents.Event newEvent = new ItemEvents.Event
				{
					id = ItemEventId.HitpointsChanged,
					options = options
				};
			itemEvents.events.Add(newEvent);
		}

		/// <summary>
		/// Queues an AddMoves event whose options hold the move count under the key addmoves.
		/// </summary>
		protected void InitializeAddMovesView(int moves)
		{
			var options = new Dictionary<string, object>();
			options.Add("addmoves", moves);
			ItemEvents itemEvents = _item.EnsureComponent<ItemEvents>(CId.ItemEvents);
			ItemEvents.Event newEvent = new ItemEvents.Event
				{
					id = ItemEventId.AddMoves,
					options = options
				};
			itemEvents.events.Add(newEvent);
		}

		/// <summary>
		/// Maps a board index to a level cell and returns the raw string stored under typeId, such
		/// as hitpoints, options or colors. layerMap translates the layer id into the level's key.
		/// Grid X is passed as row, and grid Y plus board.scrollOffset as column. An index at grid
		/// (3, 2) with scrollOffset 5 reads row 3, column 7.
		/// </summary>
		protected string GetStringFromLevel(LayerId layerId, String typeId, int index)
		{
			var layerKey = layerMap.Get(layerId);
			var row = board.GetGridX(index);
			var column = board.GetGridY(index) + board.scrollOffset;
			var result = level.GetFromLayer(
				layerKey,
				typeId,
				row,
				column
			);
			return result;
		}

		/// <summary>
		/// Converts the level string with Convert.ToInt32. A null string gives 0 and text such as
		/// 12 gives 12. Empty, non-numeric or out-of-range text throws; the exception is caught,
		/// logged with the level number, and the method returns 0. Callers therefore cannot tell a
		/// stored 0 from a missing or bad value.
		/// </summary>
		protected int GetIntFromLevel(LayerId layerId, String typeId, int index)
		{
			var result = GetStringFromLevel(layerId, typeId, index);
			try
			{
				return System.Convert.ToInt32(result);
			} catch(Exception)  
			{  
				Debug.Log("level Number "+level.levelNum+" info "+result);
			}  
			return 0; 
		}


		/// <summary>
		/// Dispatches resetItem with the current entity. Every Init method that calls this does so
		/// after setting _item and before adding any component.
		/// </summary>
		protected void Reset()
		{
			resetItem.Dispatch(_item);
		}

		/// <summary>
		/// componentId picks the trigger slot: PlaySoundAtLayerHit for covers and layered items,
		/// PlaySoundAtDroppableExit for dropping items. The audio id is stored on that PlaySound
		/// component.
		/// </summary>
		protected void AddSound(int componentId, AudioId audioId)
		{
			_item.AddComponent<PlaySound>(componentId).audioId = audioId;
		}

		/// <summary>
		/// Stores the color used for this item's score. Dirt, viral, Ican, layered and countdown
		/// items use orange; the special gems use purple.
		/// </summary>
		protected void AddScoreColor(Color color)
		{
			_item.AddComponent<ScoreColor>(CId.ScoreColor).color = color;
		}

		/// <summary>
		/// Reads the Covers options cell as a connection id, attaches it as a Connection component
		/// and returns the same string.
		/// </summary>
		protected string AddConnection()
		{
			var id = GetStringFromLevel(LayerId.Covers, "options", _index);
			_item.AddComponent<Connection>(CId.Connection).id = id;
			return id;
		}

		#endregion


		#endregion

		#region Item Creation
		#region - Block

		/// <summary>
		/// Invisible blocking filler on the Items layer, serialized as +. It differs from InitGlue
		/// only in having Slippery where InitGlue has Glue.
		/// </summary>
		public void InitBlockingGem(Entity item, int index)
		{
			_item = item;
			_index = index;

			// Reset comes before AddItemType here and in the other Init methods that call it, so
			// the reset signal sees the entity before any new component is added.
			Reset();
			AddItemType(ItemTypeId.Blocking);
			AddBoardPosition(LayerId.Items);
			AddScreenPosition();

			AddSerialization("types", "+");
			item.AddComponent(CId.Blocking);
			item.AddComponent(CId.Slippery);
            item.AddComponent(CId.Invisible);
            item.AddComponent(CId.ClimberLoseCondition);
			item.AddComponent(CId.UntargetableByCompanion);

		}
		#endregion
	

		#region - BlockGem
		/// <summary>
		/// Same setup as InitBlockingGem with Glue replacing Slippery. It shares the Blocking item
		/// type and the + code, so the two kinds cannot be told apart by their serialized type.
		/// </summary>
		public void InitGlue(Entity item, int index)
		{
			_item = item;
			_index = index;

			Reset();
			AddItemType(ItemTypeId.Blocking);
			AddBoardPosition(LayerId.Items);
			AddScreenPosition();
			AddSerialization("types", "+");
			item.AddComponent(CId.Blocking);
			item.AddComponent(CId.Glue);
	       	item.AddComponent(CId.Invisible);
			item.AddComponent(CId.ClimberLoseCondition);
			item.AddComponent(CId.UntargetableByCompanion);
		}
		#endregion

	

		#region - spawning gem
		/// <summary>
		/// Spawning marker on the Fields layer, serialized as A. It is blocking, slippery and
		/// invisible like the blocking gem, plus the Spawning component.
		/// </summary>
		public void InitSpawningField(Entity item, int index)
		{
			_item = item;
			_index = index;

			Reset();
			AddItemType(ItemTypeId.Spawning);
			AddBoardPosition(LayerId.Fields);
			AddScreenPosition();
			AddSerialization("types", "A");
			item.AddComponent(CId.Blocking);
			item.AddComponent(CId.Slippery);
			item.AddComponent(CId.Spawning);
			item.AddComponent(CId.ClimberLoseCondition);
           	item.AddComponent(CId.Invisible);
			item.AddComponent(CId.UntargetableByCompanion);

		}
		#endregion

		
		#region WindowGem
		/// <summary>
		/// Window item on the Items layer with code - and no view prefab. Invisible and
		/// UntargetableByCompanion are its only other flags.
		/// </summary>
		public void InitWindowGem(Entity item, int index)
		{
			_item = item;
			_index = index;

			Reset();
			AddItemType(ItemTypeId.Window);
			AddBoardPosition(LayerId.Items);
			AddScreenPosition();
			AddSerialization("types", "-");
			item.AddComponent(CId.Window);
			item.AddComponent(CId.Invisible);
			item.AddComponent(CId.UntargetableByCompanion);
		}
		#endregion

		

		#region - Boss
		
		/// <summary>
		/// Boss cell that carries Boss and BossPivot, which InitBossPart does not add, plus a score
		/// per hit. The prefab path gains a suffix from the custom level entry when one exists.
		/// </summary>
		public void InitBoss (Entity item, int index)
		{
			_item = item;
			_index = index;
			Reset();
			AddItemType(ItemTypeId.Boss);
			AddBoardPosition(LayerId.Items);
			AddScreenPosition();
			item.AddComponent(CId.Boss);
			item.AddComponent(CId.BossPivot);
			item.AddComponent(CId.Blocking);
			item.AddComponent(CId.HittableBoss);
			item.AddComponent(CId.SwapBlocking);
			item.AddComponent(CId.HittableByNeighbor);
			item.AddComponent(CId.UntargetableByCompanion);

			AddScoreValue(settings.scoreBossHit);

			// The score component just added by AddScoreValue is read back and marked to reset to
			// the same per-hit amount, settings.scoreBossHit.
			var scoreComp = item.GetComponent<ScoringValue>(CId.ScoringValue);
			scoreComp.needResetAmount = true;
			scoreComp.resetAmount = settings.scoreBossHit;

			AddSerialization("types", "$");
			// Custom levels are looked up with levelNum - 1. With no entry the default boss prefab
			// is used. Otherwise an underscore and the boss name are appended, so a name A gives
			// Prefabs/Game/Items/BossPrefab_A.
			var customLevel = customlevelDic.GetItemByLevel(level.levelNum-1);
			string prefabPath = "Prefabs/Game/Items/BossPrefab";
			if(customLevel !=null)
			{
				prefabPath +="_"+customLevel.bossName;
			}
			
			AddItemView(prefabPath);
		}
		#endregion

		#region - BossPart
		/// <summary>
		/// Boss cell without Boss, BossPivot or a score value, drawn with the boss part prefab and
		/// serialized as %. It shares the Boss item type with InitBoss.
		/// </summary>
		public void InitBossPart(Entity item, int index)
		{
			_item = item;
			_index = index;
			Reset();
			AddItemType(ItemTypeId.Boss);
			AddBoardPosition(LayerId.Items);
			AddScreenPosition();
			AddSerialization("types", "%");
			item.AddComponent(CId.Blocking);
			item.AddComponent(CId.HittableBoss);
			item.AddComponent(CId.SwapBlocking);
			item.AddComponent(CId.HittableByNeighbor);
			item.AddComponent(CId.UntargetableByCompanion);
			AddItemView("Prefabs/Game/Items/BossPartPrefab");
		}
		#endregion


		
		#region CannonGameItem
		/// <summary>
		/// Cannon on the Items layer. Two Reloadable components name what is reloaded: before
		/// handling, ToActivateOnceOnHit; after a swap, ToRotate. The direction comes from the
		/// level options cell. Two initial events give the view the direction and whether the
		/// cannon rotates.
		/// </summary>
		public void InitCannon(Entity item, int index, bool isRotating)
		{
			_item = item;
			_index = index;
			Reset();
			AddItemType(ItemTypeId.Cannon);
			AddBoardPosition(LayerId.Items);
			AddScreenPosition();
			item.AddComponent(CId.Blocking);
			item.AddComponent(CId.CannonShooting);
			item.AddComponent(CId.Activatable);
			item.AddComponent(CId.ActivateOnceOnHit);
			item.AddComponent(CId.BlockShootingAndExplosions);
			item.AddComponent(CId.UntargetableByCompanion);
			//Reloading
			var reloading = item.AddComponent<Reloadable>(CId.ReloadingBeforeHandleItem);
			// The reload list is a new array per item, so changing it on one cannon does not
			// affect others.
			reloading.componentIdsToReload = new[] {CId.ToActivateOnceOnHit};

			var rotating = item.AddComponent<Rotating>(CId.Rotating);
			item.AddComponent(CId.ToRotate);

			//Reloading
			var reloading2 = item.AddComponent<Reloadable>(CId.ReloadingAfterSwap);
			reloading2.componentIdsToReload = new[] {CId.ToRotate};

			// TryParse writes straight into rotating.direction. On failure TryParse sets that
			// field to 0, and the next line overwrites it with 1. Options 4 gives direction 4;
			// options - gives 1.
			string option = GetStringFromLevel(LayerId.Items, "options", _index);
			if (!Int32.TryParse(option, out rotating.direction))
			{
				rotating.direction = 1;
			}

			// The isRotating argument is kept on the Rotating component and is also the source of
			// the color value sent below.
			rotating.isRotating = isRotating;
			AddSerialization("types", "C");
			AddItemView("Prefabs/Game/Items/CannonPrefab");

			// The direction sent to the view is read after parsing, so it matches the stored
			// value, including the fallback of 1.
			ItemEvents itemEvents = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
			ItemEvents.Event newEvent = new ItemEvents.Event
				{
					id = ItemEventId.Rotate,
					options = { ["direction"] = rotating.direction }
				};
			itemEvents.events.Add(newEvent);

			// The color event carries 1 for a rotating cannon and 0 for a fixed one.
			ItemEvents.Event newEvent2 = new ItemEvents.Event
			{
				id = ItemEventId.UpdateColor,
				options = {["color"] = isRotating ? 1 : 0}
			};
			itemEvents.events.Add(newEvent2);
		}
		#endregion

		#region CannonGem
		/// <summary>
		/// Colored, swappable cannon gem that always rotates and dissolves after activating.
		/// Direction values below 6, negative ones included, are kept as given. A value of 6 or
		/// more is replaced by SeededRandom.NextInt(6). It is serialized as g with its color code.
		/// </summary>
		public void InitCannonGem(Entity item, int index, ColorId colorId, int direction)
		{
			_item = item;
			_index = index;
			Reset();
			AddItemType(ItemTypeId.CannonGem);
			AddBoardPosition(LayerId.Items);
			AddScreenPosition();
			AddHitpoints(1);
			AddScoreValue(settings.scoreItem);

			item.AddComponent(CId.Swappable);
			item.AddComponent(CId.Movable);
			item.AddComponent(CId.CannonShooting);
			item.AddComponent(CId.Activatable);
			item.AddComponent(CId.Climbable);
			item.AddComponent(CId.ActivateOnceOnHit);
			item.AddComponent(CId.ToActivateOnceOnHit);
			item.AddComponent(CId.DissolveAfterActivation);
			item.AddComponent(CId.Eatable);
			item.AddComponent(CId.UntargetableByCompanion);
			var rotating = item.AddComponent<Rotating>(CId.Rotating);
			if (direction >= 6)
			{
				rotating.direction = SeededRandom.NextInt(6);
			}
			else 
			{
				rotating.direction = direction;
			}
			rotating.isRotating = true;
			item.AddComponent(CId.ToRotate);
			// Only the after-swap reload is set, listing ToRotate. ToActivateOnceOnHit is added
			// once above without a reload entry.
			var reloading2 = item.AddComponent<Reloadable>(CId.ReloadingAfterSwap);
			reloading2.componentIdsToReload = new[] {CId.ToRotate};

			// Color
			var itemColor = item.AddComponent<ItemColor>(CId.ItemColor);
			itemColor.id = colorId;
			AddSerialization("types", "g");
			AddSerialization("colors", colors.GetColorCode(colorId));
			item.AddComponent(CId.UpdateViewColor);
			AddItemView("Prefabs/Game/Items/CannonGemPrefab");

			ItemEvents itemEvents = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
			ItemEvents.Event newEvent = new ItemEvents.Event
				{
					id = ItemEventId.Rotate,
					options = { ["direction"] = rotating.direction }
				};
			itemEvents.events.Add(newEvent);
		}
		#endregion

		#region CleanerSqaure and CleanerRotate
		/// <summary>
		/// Cleaner on the Items layer. isRotating selects both the serialization code, e for
		/// rotating and f for fixed, and the prefab. The direction is read from the options cell.
		/// If that cell is not an integer, SeededRandom.NextInt(6) is used instead.
		/// </summary>
		public void InitCleaner(Entity item, int index, bool isRotating, int direction)
		{
			_item = item;
			_index = index;
			Reset();
			AddItemType(ItemTypeId.Cleaner);
			AddBoardPosition(LayerId.Items);
			AddScreenPosition();
			item.AddComponent(CId.Blocking);
			item.AddComponent(CId.CannonShooting);
			item.AddComponent(CId.ActivateOnceOnHit);
			item.AddComponent(CId.ToActivateOnceOnHit);
			item.AddComponent(CId.BlockShootingAndExplosions);
			item.AddComponent(CId.UntargetableByCompanion);
			//Reloading
			var reloading = item.AddComponent<Reloadable>(CId.ReloadingBeforeHandleItem);
			reloading.componentIdsToReload = new[] {CId.ToActivateOnceOnHit};

			var rotating = item.AddComponent<Rotating>(CId.Rotating);
			item.AddComponent(CId.ToRotate);

			//Reloading
			var reloading2 = item.AddComponent<Reloadable>(CId.ReloadingAfterSwap);
			reloading2.componentIdsToReload = new[] {CId.ToRotate};


			// Same TryParse pattern as InitCannon, but the failure case takes a seeded random
			// direction rather than 1.
			string option = GetStringFromLevel(LayerId.Items, "options", _index);
			if (!Int32.TryParse(option, out rotating.direction))
			{
				rotating.direction = SeededRandom.NextInt(6);
			}

			rotating.isRotating = isRotating;
			if(isRotating)
			{
				AddSerialization("types", "e");
			}
			else
			{
				AddSerialization("types", "f");
			}
			if (isRotating)
			{
				AddItemView("Prefabs/Game/Items/CleanerRotatePrefab");
			}
			else
			{
				AddItemView("Prefabs/Game/Items/CleanerPrefab");
			}
			ItemEvents itemEvents = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
			ItemEvents.Event newEvent = new ItemEvents.Event
				{
					id = ItemEventId.Rotate,
					options = { ["direction"] = rotating.direction }
				};
			itemEvents.events.Add(newEvent);
		}
		#endregion

		[Inject]  
		public IRound round {get;set;}

		#region Climber
		/// <summary>
		/// Colored climber: blocking, swappable, chargeable and dissolvable, with one hitpoint and
		/// the item score. Serialized as c with its color code.
		/// </summary>
		public void InitClimber(Entity item, int index, ColorId colorId)
		{
			_item = item;
			_index = index;
			Reset();
			AddItemType(ItemTypeId.Climber);
			AddBoardPosition(LayerId.Items);
			AddScreenPosition();
			AddHitpoints(1);
			AddScoreValue(settings.scoreItem);
			item.AddComponent(CId.Climbing);
			item.AddComponent(CId.Dissolvable);
			item.AddComponent(CId.Charging);
			item.AddComponent(CId.Swappable);
			item.AddComponent(CId.Blocking);
			item.AddComponent(CId.Eatable);
			item.AddComponent(CId.UntargetableByCompanion);
			// Color
			var itemColor = item.AddComponent<ItemColor>(CId.ItemColor);
			itemColor.id = colorId;
			AddSerialization("types", "c");
			AddSerialization("colors", colors.GetColorCode(colorId));
			item.AddComponent(CId.UpdateViewColor);
			AddItemView("Prefabs/Game/Items/ClimberPrefab");
		}

				#endregion

		#region - Climber Countdown bomb
		/// <summary>
		/// Climbing variant of InitCountDownStoneBomb. It has the same components and type branches
		/// with climber prefabs, plus Climbing and FriendlyClimberBomb at the end. The type string
		/// is compared against CountDownStoneBombTypeID constants. When none matches, no ItemType,
		/// destroy delay or view is added, but the countdown event is still queued.
		/// </summary>
		public void InitCountdownClimberBomb(Entity item, int index, string type, int roundCount)
		{
			_item = item;
			_index = index;

			Reset();
			AddBoardPosition(LayerId.Items);
			AddScreenPosition();
			// The round count goes into the CountDownRoundEndBomb slot of RoundCount.
			RoundCount roundComp = item.AddComponent<RoundCount>(CId.CountDownRoundEndBomb);
			roundComp.roundCount = roundCount;
			item.AddComponent(CId.Blocking);
			item.AddComponent(CId.BlockShootingAndExplosions);
			item.AddComponent(CId.UntargetableByCompanion);
			item.AddComponent(CId.DestroyStopping);

			AddSerialization("types","U");
			item.AddComponent(CId.CanExploding);
			// Each branch adds its own ItemType, effect component and prefab. The bomb branch
			// explodes with radius 1 and amount 1, and clears all layers only if
			// settings.bombDestroysAllLayers says so.
			if(CountDownStoneBombTypeID.Bullet == type)
			{
				//SeItemTypes for count down stone bomb bullet
				item.AddComponent(CId.BulletShooting);
				AddItemType(ItemTypeId.CountDownStoneBomb_Bullet);
				AddItemView("Prefabs/Game/Items/CountDownClimberBulletPrefab");
			}
			else if(CountDownStoneBombTypeID.Bomb == type)
			{
				//SeItemTypes for count down stone bomb bomb
				AddItemType(ItemTypeId.CountDownStoneBomb_Bomb);
				Exploding exploding = item.AddComponent<Exploding>(CId.Exploding);
				exploding.radius = 1;
				exploding.amount = 1;
				exploding.destroyAllLayers = settings.bombDestroysAllLayers;
				AddItemView("Prefabs/Game/Items/CountDownClimberBombPrefab");
			}
			else if(CountDownStoneBombTypeID.Rainbow == type)
			{
				//SeItemTypes for count down stone bomb rainbow
				AddItemType(ItemTypeId.CountDownStoneBomb_Rainbow);
				item.AddComponent(CId.ColorSolving);
				AddItemView("Prefabs/Game/Items/CountDownClimberRainbowPrefab");
			}
			else if(CountDownStoneBombTypeID.StarBullet == type)
			{
				//SeItemTypes for count down stone bomb star bullet
				AddItemType(ItemTypeId.CountDownStoneBomb_StarBullet);
				item.AddComponent(CId.StarShooting);
				AddItemView("Prefabs/Game/Items/CountDownClimberStarBombPrefab");
			}
			else if(CountDownStoneBombTypeID.TriBullet == type)
			{
				AddItemType(ItemTypeId.CountDownStoneBomb_TriBullet);
				item.AddComponent(CId.BombShooting);
				AddItemView("Prefabs/Game/Items/CountDownClimberTriBulletPrefab");
			}

			// The event is queued after the branches, so every type, matched or not, sends the
			// starting count to the view.
			AddCountDownEvent(item, roundCount);  

			item.AddComponent(CId.Climbing);
			item.AddComponent(CId.FriendlyClimberBomb);
		}
		#endregion

		#region CompanionColorCollect
		/// <summary>
		/// Dissolvable item with only a board position, a screen position and a view. It has no
		/// ItemType, hitpoints or serialization.
		/// </summary>
		public void InitCompanionColorCollect(Entity item, int index)
		{
			_item = item;
			_index = index;
			Reset();
			AddBoardPosition(LayerId.Items);
			AddScreenPosition();
			item.AddComponent(CId.Dissolvable);
			AddItemView("Prefabs/Game/Items/CompanionColorCollectPrefab");
		}
		#endregion

		#region Black Hole
		/// <summary>
		/// Black hole: dissolvable, always swappable, climbable and activatable, with one hitpoint.
		/// It explodes with radius 1 and amount 1 across all layers whatever
		/// settings.bombDestroysAllLayers holds. CollateralDelay is added as well.
		/// </summary>
		public void InitBlackHole(Entity item, int index)
		{
			_item = item;
			_index = index;
			Reset();
			AddItemType(ItemTypeId.BlackHole);
			AddBoardPosition(LayerId.Items);
			AddScreenPosition();
			AddHitpoints(1);
			item.AddComponent(CId.Dissolvable);
			item.AddComponent(CId.Swappable);
			item.AddComponent(CId.AlwaysSwappable);
			item.AddComponent(CId.Movable);
			item.AddComponent(CId.Climbable);
			item.AddComponent(CId.CanExploding);
			var exploding = item.AddComponent<Exploding>(CId.Exploding);
			exploding.radius = 1;
			exploding.amount = 1;
			exploding.destroyAllLayers = true;
			item.AddComponent(CId.CollateralDelay);
			item.AddComponent(CId.Activatable);
			AddItemView("Prefabs/Game/Items/BlackHolePrefab");
		}

		/// <summary>
		/// Same as InitBlackHole except for explosion radius 0 and its own prefab.
		/// </summary>
		public void InitSmallBlackHole(Entity item, int index)
		{
			_item = item;
			_index = index;
			Reset();
			AddItemType(ItemTypeId.BlackHole);
			AddBoardPosition(LayerId.Items);
			AddScreenPosition();
			AddHitpoints(1);
			item.AddComponent(CId.Dissolvable);
			item.AddComponent(CId.Swappable);
			item.AddComponent(CId.AlwaysSwappable);
			item.AddComponent(CId.Movable);
			item.AddComponent(CId.Climbable);
			item.AddComponent(CId.CanExploding);
			var exploding = item.AddComponent<Exploding>(CId.Exploding);
			exploding.radius = 0;
			exploding.amount = 1;
			exploding.destroyAllLayers = true;
			item.AddComponent(CId.CollateralDelay);
			item.AddComponent(CId.Activatable);
			AddItemView("Prefabs/Game/Items/SmallBlackHolePrefab");
		}
		#endregion

		#region InitSnake
		/// <summary>
		/// Snake with only type, board position, screen position and view. It has no hitpoints or
		/// serialization.
		/// </summary>
		public void InitSnake (Entity item, int index) {
			_item = item;
			_index = index;
			Reset();
			AddItemType(ItemTypeId.Snake);
			AddBoardPosition(LayerId.Items);
			AddScreenPosition();
			AddItemView("Prefabs/Game/Items/SnakePrefab");
		}
		#endregion

		#region - Covers
		#region -CagedCover
		/// <summary>
		/// Cage cover on the Covers layer. Hitpoints come from the level when initFromLevelData is
		/// true, and otherwise from the argument, which defaults to 1. Either way the final value
		/// is kept in the local, then serialized and sent to the view as the starting count.
		/// </summary>
		public void InitCagedCover(Entity item, int index, bool initFromLevelData, int hitpoints = 1,
			string options = "")
		{
			_item = item;
			_index = index;
			Reset();

			AddItemType(ItemTypeId.Caged);
			AddBoardPosition(LayerId.Covers);
			AddScreenPosition();
			item.AddComponent(CId.Dissolvable);
			item.AddComponent(CId.SwapBlocking);
			item.AddComponent(CId.Blocking);
			item.AddComponent(CId.HitStopping);
			item.AddComponent(CId.LayerScoring);
			item.AddComponent(CId.AlternativeHailstormTarget);
			item.AddComponent(CId.UntargetableByCompanion);
			item.AddComponent<Score_Scale>(CId.Score_Scale);
			if (initFromLevelData)
			{
				// Reassigning the parameter keeps the level value for the serialization and view
				// event below. In the other branch the argument itself is used.
				hitpoints = AddHitpointsFromLevel(LayerId.Covers);
			}
			else
			{
				AddHitpoints(hitpoints);
			}
			AddSerialization("types", "#");
			AddSerialization("hitpoints", hitpoints.ToString());
			InitializeHitpointsView(hitpoints);
			AddItemView("Prefabs/Game/Items/CagedItemPrefab");
			AddSound(CId.PlaySoundAtLayerHit, AudioId.RemoveCage);
		}
		#endregion

		#region - LockCover
		/// <summary>
		/// Colored lock cover. Hitpoints always come from the level and go into the Lock_Hitpoints
		/// slot rather than Hitpoints. The color comes from the options cell and goes into
		/// Lock_Color. That color's sprite id becomes the prefab suffix.
		/// </summary>
		public void InitLock(Entity item, int index, bool initFromLevelData)
		{
			_item = item;
			_index = index;
			Reset();
			AddItemType(ItemTypeId.Lock);
			AddBoardPosition(LayerId.Covers);
			AddScreenPosition();
			item.AddComponent(CId.Dissolvable);
			item.AddComponent(CId.SwapBlocking);
			item.AddComponent(CId.Blocking);
			item.AddComponent(CId.HitStopping);
			item.AddComponent(CId.DestroyStopping);
			item.AddComponent(CId.LayerScoring);
			item.AddComponent(CId.UntargetableByCompanion);
			item.AddComponent(CId.Lock);
			item.AddComponent(CId.CoverConstrain);
			item.AddComponent<Score_Scale>(CId.Score_Scale);

			int hps = GetIntFromLevel(LayerId.Covers, "hitpoints", _index);
			var hitpoints = _item.AddComponent<Hitpoints>(CId.Lock_Hitpoints);
			hitpoints.amount = hps;

			var layerColor = _item.AddComponent<ItemColor>(CId.Lock_Color);
			layerColor.id = AddColorFromOption(LayerId.Covers);

			// The sprite id is computed once and reused only for the prefab name. The colors key
			// holds the separate color code.
			var spriteId = colors.GetSpriteId(layerColor.id);

			AddSerialization("colors", colors.GetColorCode(layerColor.id));
			AddSerialization("types", "y");
			AddSerialization("hitpoints", hps.ToString());
			InitializeHitpointsView(hps);
			// Prefab path is LockPrefab_ followed by colors.GetSpriteId of the lock color.
			AddItemView("Prefabs/Game/Items/LockPrefab_" + spriteId);
			AddSound(CId.PlaySoundAtLayerHit, AudioId.RemoveCage);
		}
		#endregion

		#region - MagnetCover
		/// <summary>
		/// Magnet cover with one hitpoint. It is blocking, blocks swaps, hits neighbors and is not
		/// replaced by spawned items. Serialized as M.
		/// </summary>
		public void InitMagnetCover(Entity item, int index)
		{
			_item = item;
			_index = index;
			Reset();
			AddItemType(ItemTypeId.Magnet);
			AddBoardPosition(LayerId.Covers);
			AddScreenPosition();
			item.AddComponent(CId.SwapBlocking);
			item.AddComponent(CId.Blocking);
			item.AddComponent(CId.Magnet);
			item.AddComponent(CId.NeighborHitting);
			item.AddComponent(CId.UntargetableByCompanion);
			item.AddComponent(CId.NotBeReplacedBySpawnItem);
			AddHitpoints(1);
			AddSerialization("types", "M");
			AddItemView("Prefabs/Game/Items/MagnetCoverItemPrefab");
		}
		#endregion

		#region - NetCover
		/// <summary>
		/// Net cover with the same flow as InitCagedCover: hitpoints from the level or the
		/// argument, then serialization, view event and the RemoveCage sound. Its code is Z.
		/// </summary>
		public void InitNetCover(Entity item, int index, bool initFromLevelData, int hitpoints = 1,
			string options = "")
		{
			_item = item;
			_index = index;
			Reset();
			AddItemType(ItemTypeId.Net);
			AddBoardPosition(LayerId.Covers);
			AddScreenPosition();
			item.AddComponent(CId.Dissolvable);
			item.AddComponent(CId.SwapBlocking);
			item.AddComponent(CId.Blocking);
			item.AddComponent(CId.HitStopping);
			item.AddComponent(CId.LayerScoring);
			item.AddComponent(CId.AlternativeHailstormTarget);
			item.AddComponent(CId.UntargetableByCompanion);
			item.AddComponent<Score_Scale>(CId.Score_Scale);
			if (initFromLevelData)
			{
				hitpoints = AddHitpointsFromLevel(LayerId.Covers);
			}
			else
			{
				AddHitpoints(hitpoints);
			}
			AddSerialization("types", "Z");
			AddSerialization("hitpoints", hitpoints.ToString());
			InitializeHitpointsView(hitpoints);
			AddItemView("Prefabs/Game/Items/NetItemPrefab");
			AddSound(CId.PlaySoundAtLayerHit, AudioId.RemoveCage);
		}
		#endregion

		#region - NetFactoryCover
		/// <summary>
		/// Net factory cover: like the net cover, but also tagged as a FactoryType.SPIDER factory.
		/// Serialized as z.
		/// </summary>
		public void InitNetFactoryCover(Entity item, int index, bool initFromLevelData, int hitpoints = 1,
			string options = "")
		{
			_item = item;
			_index = index;
			Reset();

			AddItemType(ItemTypeId.NetFactory);
			AddBoardPosition(LayerId.Covers);
			AddScreenPosition();
			item.AddComponent(CId.Dissolvable);
			item.AddComponent(CId.SwapBlocking);
			item.AddComponent(CId.Blocking);
			item.AddComponent(CId.HitStopping);
			item.AddComponent(CId.LayerScoring);
			item.AddComponent(CId.AlternativeHailstormTarget);
			item.AddComponent(CId.UntargetableByCompanion);
			item.AddComponent<Score_Scale>(CId.Score_Scale);

			// Add Creator Type
			var type = item.AddComponent<FactoryType>(CId.Factory);
			type.type = FactoryType.SPIDER;

			if (initFromLevelData)
			{
				hitpoints = AddHitpointsFromLevel(LayerId.Covers);
			}
			else
			{
				AddHitpoints(hitpoints);
			}

			AddSerialization("types", "z");
			AddSerialization("hitpoints", hitpoints.ToString());
			InitializeHitpointsView(hitpoints);
			AddItemView("Prefabs/Game/Items/NetFactoryItemPrefab");
			AddSound(CId.PlaySoundAtLayerHit, AudioId.RemoveCage);
		}
		#endregion

		#region - SpawnClimberCover
		/// <summary>
		/// Climber spawn point, serialized as S and placed on the Fields layer even though
		/// InitCover dispatches to it. It has no view. AddSerialization writes only data, so
		/// running it before AddBoardPosition does not change the result.
		/// </summary>
		public void InitSpawnClimberCover(Entity item, int index)
		{
			_item = item;
			_index = index;
			Reset();
			AddItemType(ItemTypeId.SpawnClimberField);
			AddSerialization("types", "S");
			item.AddComponent(CId.ClimberSpawning);
			item.AddComponent(CId.PreventBossTargeting);
			AddBoardPosition(LayerId.Fields);
			AddScreenPosition();
		}
		#endregion

		#region - TapeCover
		/// <summary>
		/// Tape cover: the InitCagedCover flow plus HittableByNeighbor and CoverConstrain. Its code
		/// is J.
		/// </summary>
		public void InitTapeCover(Entity item, int index, bool initFromLevelData, int hitpoints = 1,
			string options = "")
		{
			_item = item;
			_index = index;
			Reset();
			AddItemType(ItemTypeId.Tape);
			AddBoardPosition(LayerId.Covers);
			AddScreenPosition();
			item.AddComponent(CId.HittableByNeighbor);
			item.AddComponent(CId.Dissolvable);
			item.AddComponent(CId.SwapBlocking);
			item.AddComponent(CId.Blocking);
			item.AddComponent(CId.HitStopping);
			item.AddComponent(CId.LayerScoring);
			item.AddComponent(CId.AlternativeHailstormTarget);
			item.AddComponent(CId.UntargetableByCompanion);
			item.AddComponent<Score_Scale>(CId.Score_Scale);
			item.AddComponent(CId.CoverConstrain);
			if (initFromLevelData)
			{
				hitpoints = AddHitpointsFromLevel(LayerId.Covers);
			}
			else
			{
				AddHitpoints(hitpoints);
			}
			AddSerialization("types", "J");
			AddSerialization("hitpoints", hitpoints.ToString());
			InitializeHitpointsView(hitpoints);
			AddItemView("Prefabs/Game/Items/TapeItemPrefab");
			AddSound(CId.PlaySoundAtLayerHit, AudioId.RemoveCage);
		}
		#endregion

		#region BurstEffect
		/// <summary>
		/// Effect item with position and view only. It has no type, so no destroy delay.
		/// </summary>
		public void InitColumnBursterEffect(Entity item, int index)
		{
			_item = item;
			_index = index;
			Reset();
			AddBoardPosition(LayerId.Items);
			AddScreenPosition();
			AddItemView("Prefabs/Game/Items/ColumnBursterEffectPrefab");
		}
		#endregion
		#endregion

		#region - Tile

		#region - EventDroppingItem
		[Inject]
        public IActivityConfig activityConfig{get;set;}

		/// <summary>
		/// Same component set as InitDroppingItem. The sprite and serialization code come from the
		/// event tables below instead of the diamond tables.
		/// </summary>
		public void InitEventDroppingItem(Entity item, int index, ItemTypeId typeId)
		{
			_item = item;
			_index = index;
			Reset();
			AddItemType(typeId);
			AddBoardPosition(LayerId.Items);
			AddScreenPosition();
			AddScoreValue(settings.scoreObjectiveLayer);
			item.AddComponent(CId.Swappable);
			item.AddComponent(CId.Movable);
			item.AddComponent(CId.Droppable);
			item.AddComponent(CId.Dissolvable);
			item.AddComponent(CId.Slipping);
			item.AddComponent(CId.Climbable);
			item.AddComponent(CId.UntargetableByCompanion);
			item.AddComponent(CId.NoConverted);
			AddLayer(GetEventSprite(typeId), LayerId.Items);
			AddSerialization("types", GetEventSerialization(typeId));
			AddItemView("Prefabs/Game/Items/DroppingItemPrefab");
			AddSound(CId.PlaySoundAtDroppableExit, AudioId.CollectFish);
		}
		/// <summary>
		/// EventDrop1 serializes as M; any other type falls back to !.
		/// </summary>
		private string GetEventSerialization(ItemTypeId id)
		{
			switch (id)
			{
				case ItemTypeId.EventDrop1: return "M";
				default: return "!";
			}
		}
		/// <summary>
		/// Both cases return event_currency, so every event dropping item uses that sprite.
		/// </summary>
		private string GetEventSprite(ItemTypeId id)
		{
			switch (id)
			{
				case ItemTypeId.EventDrop1: return "event_currency";
				default: return "event_currency";
			}
		}
		#endregion

		#region - BackgroundField
		/// <summary>
		/// Background field on the Fields layer with hitpoints, layer scoring and the
		/// RemoveBackground sound. Through AddItemType it gets a destroy delay 0.5 longer than
		/// phaseCrossDuration. No serialization code is written.
		/// </summary>
		public void InitBackgroundField(Entity item, int index, bool initFromLevelData = false, int hitpoints = 1)
		{
			_item = item;
			_index = index;
			Reset();
			AddItemType(ItemTypeId.BackgroundField);
			AddBoardPosition(LayerId.Fields);
			AddScreenPosition();
			item.AddComponent(CId.Dissolvable);
			if (initFromLevelData)
			{
				hitpoints = AddHitpointsFromLevel(LayerId.Fields);
			}
			else
			{
				AddHitpoints(hitpoints);
			}

			InitializeHitpointsView(hitpoints);
			item.AddComponent(CId.LayerScoring);
			item.AddComponent<Score_Scale>(CId.Score_Scale);
			AddItemView("Prefabs/Game/Items/BackgroundFieldPrefab");
			AddSound(CId.PlaySoundAtLayerHit, AudioId.RemoveBackground);
		}
		#endregion

		#region - ConvertCover
		/// <summary>
		/// Converter cover. The options cell is both the ConverterType id and the key into
		/// ConverterTypeId.ConvterMap that picks the prefab suffix. Hitpoints always come from the
		/// level, and no ItemType is added.
		/// </summary>
		public void InitConverterCover(Entity item, int index)
		{
			_item = item;
			_index = index;

			Reset();

			item.AddComponent(CId.Converter);
			AddBoardPosition(LayerId.Covers);
			AddScreenPosition();
			item.AddComponent(CId.UntargetableByCompanion);
			item.AddComponent(CId.DestroyStopping);

			var optionKey = GetStringFromLevel(LayerId.Covers, "options", _index);
			var type = item.AddComponent<ConverterType>(CId.ConverterType);
			type.id = optionKey;

			// AddHitpointsFromLevel returns the value it attached, so the serialization and view
			// event match the Hitpoints component.
			int hitpoints = AddHitpointsFromLevel(LayerId.Covers);

			AddSerialization("types", "V");
			AddSerialization("hitpoints", hitpoints.ToString());
			InitializeHitpointsView(hitpoints);
			AddItemView("Prefabs/Game/Items/ConverterCover_" + ConverterTypeId.ConvterMap[optionKey]);
			AddSound(CId.PlaySoundAtLayerHit, AudioId.RemoveBackground);
		}
		#endregion

		#region - CreatorFields
		/// <summary>
		/// Creator field: hitpoints from the level or the argument, HittableByNeighbor, climbable,
		/// code C and the RemoveCloud sound.
		/// </summary>
		public void InitCreatorFields(Entity item, int index, bool initFromLevelData = false, int hitpoints = 1)
		{
			_item = item;
			_index = index;
			Reset();
			AddItemType(ItemTypeId.Creator);
			AddBoardPosition(LayerId.Fields);
			AddScreenPosition();
			item.AddComponent(CId.HittableByNeighbor);
			item.AddComponent(CId.Dissolvable);
			item.AddComponent(CId.LayerScoring);
			item.AddComponent(CId.Creator);
			item.AddComponent(CId.Climbable);
			item.AddComponent(CId.UntargetableByCompanion);
			item.AddComponent<Score_Scale>(CId.Score_Scale);
			if (initFromLevelData)
			{
				hitpoints = AddHitpointsFromLevel(LayerId.Fields);

			}
			else
			{
				AddHitpoints(hitpoints);
			}
			AddSerialization("types", "C");
			AddSerialization("hitpoints", hitpoints.ToString());
			InitializeHitpointsView(hitpoints);
			AddItemView("Prefabs/Game/Items/CreatorFieldPrefab");
			AddSound(CId.PlaySoundAtLayerHit, AudioId.RemoveCloud);
		}
		#endregion

		#region - EnterField

		/// <summary>
		/// Empty field with only a type and a board position. It has no screen position, view or
		/// serialization.
		/// </summary>
		public void InitEmptyField(Entity item, int index)
		{
			_item = item;
			_index = index;
			Reset();
			AddItemType(ItemTypeId.Empty);
			AddBoardPosition(LayerId.Fields);
		}

		/// <summary>
		/// Enter field: Enter component, code N and the default background prefab.
		/// </summary>
		public void InitEnterField(Entity item, int index)
		{
			_item = item;
			_index = index;
			Reset();
			AddItemType(ItemTypeId.EnterField);
			AddSerialization("types", "N");
			item.AddComponent(CId.Enter);
			AddBoardPosition(LayerId.Fields);
			AddScreenPosition();
			AddItemView("Prefabs/Game/Items/DefaultBackgroundField");
		}
		#endregion

		#region - ExitField
		/// <summary>
		/// Exit field with code E and the Exit component. No ItemType is added, so it has no
		/// destroy delay either.
		/// </summary>
		public void InitExitField(Entity item, int index)
		{
			_item = item;
			_index = index;
			Reset();

			AddSerialization("types", "E");
			item.AddComponent(CId.Exit);
			AddBoardPosition(LayerId.Fields);
			AddScreenPosition();
			AddItemView("Prefabs/Game/Items/ExitField");
		}
		#endregion

		#region - MagnetField
		/// <summary>
		/// Magnet field drawn with the magnet_bg sprite on culling layer 9 over the static board
		/// item prefab. It has no type or serialization.
		/// </summary>
		public void InitMagnetField(Entity item, int index)
		{
			_item = item;
			_index = index;
			Reset();
			AddBoardPosition(LayerId.Fields);
			AddScreenPosition();
			AddLayer("magnet_bg", LayerId.Fields, 9);
			AddItemView("Prefabs/Game/Items/StaticBoardItem");
		}
		#endregion

		#region - NormalField
		/// <summary>
		/// Plain field with the default background prefab and nothing else.
		/// </summary>
		public void InitNormalField(Entity item, int index)
		{
			_item = item;
			_index = index;
			Reset();
			AddBoardPosition(LayerId.Fields);
			AddScreenPosition();
			AddItemView("Prefabs/Game/Items/DefaultBackgroundField");
		}
		#endregion

		#region - PipeField
		/// <summary>
		/// Pipe field. The hitpoints cell holds the pipe type and also forms the prefab suffix.
		/// int.Parse throws on non-numeric text and nothing here catches it. For type 1, options
		/// gives the from direction and colors the to direction. For any other type, options gives
		/// the to direction.
		/// </summary>
		public void InitPipeField(Entity item, int index)
		{
			_item = item;
			_index = index;
			Reset();
			AddSerialization("types", "P");
			AddBoardPosition(LayerId.Fields);
			AddScreenPosition();
			var hitpointsString = GetStringFromLevel(LayerId.Fields, "hitpoints", _index);
			var pipe = item.AddComponent<PipeType>(CId.Pipe);
			// Example: hitpoints 1, options 2 and colors 5 give a PipeStart from 2 to 5 drawn with
			// PipeField_1. Hitpoints 3 with options 4 gives a plain pipe with toDirection 4 and
			// prefab PipeField_3.
			pipe.pipeType = int.Parse(hitpointsString);
			pipe.index = index;

			var directionString = GetStringFromLevel(LayerId.Fields, "options", _index);
			if (pipe.pipeType == 1)
			{
				pipe.fromDirection = int.Parse(directionString);
				var colorsString = GetStringFromLevel(LayerId.Fields, "colors", _index);
				// An empty colors cell or - is logged as an error, and toDirection is not assigned
				// here.
				if (string.IsNullOrEmpty(colorsString) || colorsString == "-")
				{
					Debug.LogError("Pipe Start has no to Direction " + colorsString);
				}
				else
				{
					pipe.toDirection = int.Parse(colorsString);
				}
			}
			else
			{
				pipe.toDirection = int.Parse(directionString);
			}

			// UpdatePipe is added for every pipe. PipeStart is added only for type 1.
			item.AddComponent(CId.UpdatePipe);
			if (pipe.pipeType == 1)
			{
				item.AddComponent(CId.PipeStart);
			}

			AddItemView("Prefabs/Game/Items/PipeField_" + hitpointsString);

		}
		#endregion

		#region - SwitcherField
		/// <summary>
		/// Switcher field. The color comes from the Fields options cell and goes into Lock_Color,
		/// and the prefab suffix is that color's sprite id. Code H.
		/// </summary>
		public void InitSwitcherField(Entity item, int index)
		{
			_item = item;
			_index = index;

			Reset();

			AddSerialization("types", "H");
			item.AddComponent(CId.Switcher);
			AddBoardPosition(LayerId.Fields);
			AddScreenPosition();
			var layerColor = _item.AddComponent<ItemColor>(CId.Lock_Color);
			layerColor.id = AddColorFromOption(LayerId.Fields);

			AddSerialization("colors", colors.GetColorCode(layerColor.id));
			var spriteId = colors.GetSpriteId(layerColor.id);
			AddItemView("Prefabs/Game/Items/SwitcherField_" + spriteId);
		}
		#endregion

		#region - TreasureEnterField
		/// <summary>
		/// Treasure entry field, code Q. The hitpoints cell holds a single letter that becomes a
		/// box id as its distance from a: a gives 0, c gives 2. Char.Parse throws unless the text
		/// is exactly one character.
		/// </summary>
		public void InitTreasureEnterField(Entity item, int index)
		{
			_item = item;
			_index = index;

			Reset();
			AddItemType(ItemTypeId.TreasureEnterField);
			AddSerialization("types", "Q");
			item.AddComponent(CId.Enter);
			AddBoardPosition(LayerId.Fields);
			AddScreenPosition();
			AddItemView("Prefabs/Game/Items/DefaultBackgroundField");

			var optionKey = GetStringFromLevel(LayerId.Fields, "hitpoints", _index); //BOXTYPE
			char c = Char.Parse("a");
			char o = Char.Parse(optionKey);
			var treasureBoxType = item.AddComponent<TreasureBox>(CId.TreasrureBoxID);
			treasureBoxType.boxID = o - c;
		}
		#endregion

		#region AddMoves
		/// <summary>
		/// Add-moves item with one hitpoint. Moves come from the Items options cell when
		/// initFromLevelData is true, and otherwise from the argument. The final count goes to the
		/// view. Serialized as H.
		/// </summary>
		public void InitAddMoves(Entity item, int index, int moves, bool initFromLevelData = false)
		{
			_item = item;
			_index = index;
			Reset();
			AddItemType(ItemTypeId.AddMoves);
			AddBoardPosition(LayerId.Items);
			AddScreenPosition();
			AddHitpoints(1);
			item.AddComponent(CId.HittableByNeighbor);
			item.AddComponent(CId.Swappable);
			item.AddComponent(CId.Movable);
			item.AddComponent(CId.Dissolvable);
			item.AddComponent(CId.LayerScoring);
			item.AddComponent(CId.HitStopping);
			item.AddComponent(CId.Climbable);
			item.AddComponent(CId.AlternativeHailstormTarget);
			item.AddComponent(CId.Eatable);
			item.AddComponent(CId.UntargetableByCompanion);
			item.AddComponent(CId.Magnetic);
			item.AddComponent(CId.AddMovesByHit);

			if (initFromLevelData)
			{
				// GetMovesFromLevel both attaches the component and returns the count, so the view
				// event below gets the level value.
				moves = GetMovesFromLevel(LayerId.Items);
			}
			else
			{
				AddMoves(moves);
			}
			InitializeAddMovesView(moves);
			AddSerialization("types", "H");
			AddItemView("Prefabs/Game/Items/AddMovesPrefab");
		}
		#endregion

		#region NormalGame
		/// <summary>
		/// Plain colored gem with one hitpoint and the item score. It is swappable, movable,
		/// chargeable, magnetic, infectable and targetable by the boss. Codes are * and the color
		/// code.
		/// </summary>
		public void InitNormalGem(Entity item, int index, ColorId colorId)
		{
			_item = item;
			_index = index;

			Reset();
			AddItemType(ItemTypeId.Normal);
			AddBoardPosition(LayerId.Items);
			AddScreenPosition();
			AddHitpoints(1);
			AddScoreValue(settings.scoreItem);

			item.AddComponent(CId.Swappable);
			item.AddComponent(CId.Movable);
			item.AddComponent(CId.Dissolvable);
			item.AddComponent(CId.Charging);
			item.AddComponent(CId.Magnetic);
			item.AddComponent(CId.TargetableByBoss);
			item.AddComponent(CId.Infectable);
			item.AddComponent(CId.Climbable);
			item.AddComponent(CId.Eatable);
			// Color
			var itemColor = item.AddComponent<ItemColor>(CId.ItemColor);
			itemColor.id = colorId;
			// The sprite id comes from the color, so the layer drawn always matches colorId.
			var spriteId = colors.GetSpriteId(colorId);
			AddLayer(spriteId, LayerId.Items);
			AddSerialization("types", "*");
			AddSerialization("colors", colors.GetColorCode(colorId));
			AddItemView("Prefabs/Game/Items/NormalGemPrefab");
		}
		#endregion

		#region PumpkinBox
		/// <summary>
		/// Pumpkin box with spawn-item behavior and no rain spawning. icon becomes the prefab
		/// suffix, and the code is O.
		/// </summary>
		public void InitPumpkinBox(Entity item, int index, string icon)
		{
			_item = item;
			_index = index;
			Reset();
			AddItemType(ItemTypeId.Pumpkin);
			AddBoardPosition(LayerId.Items);
			AddScreenPosition();
			AddHitpoints(1);
			AddScoreValue(settings.scoreItem);

			item.AddComponent(CId.Swappable);
			item.AddComponent(CId.Movable);
			item.AddComponent(CId.HittableByNeighbor);
			item.AddComponent(CId.Dissolvable);
			item.AddComponent(CId.LayerScoring);
			item.AddComponent(CId.SpawnItem);
			item.AddComponent(CId.Climbable);
			item.EnsureComponent(CId.SpawnItem);
			item.AddComponent(CId.PreventRainSpawning);
			item.AddComponent(CId.UntargetableByCompanion);
			item.AddComponent<Score_Scale>(CId.Score_Scale);
			AddItemView("Prefabs/Game/Items/PumpkinBoxPrefab_" + icon);
			AddSerialization("types", "O");
		}
		#endregion

		#region InitQuestion
		/// <summary>
		/// Question box. It differs from InitQuestionGem only in prefab; both use code Q and the
		/// color from the argument.
		/// </summary>
		public void InitQuestionBox(Entity item, int index, ColorId colorId)
		{
			_item = item;
			_index = index;
			Reset();
			AddItemType(ItemTypeId.Question);
			AddBoardPosition(LayerId.Items);
			AddScreenPosition();
			AddHitpoints(1);
			AddScoreValue(settings.scoreItem);
			AddMarkLevel(MarkLevelConstants.Question);
			item.AddComponent(CId.Swappable);
			item.AddComponent(CId.Movable);
			item.AddComponent(CId.Dissolvable);
			item.AddComponent(CId.Charging);
			item.AddComponent(CId.Magnetic);
			item.AddComponent(CId.TargetableByBoss);
			item.AddComponent(CId.Infectable);
			item.AddComponent(CId.Climbable);
			item.AddComponent(CId.SpawnItem);
			item.AddComponent(CId.PreventRainSpawning);
			item.AddComponent(CId.UntargetableByCompanion);
			// Color
			var itemColor = item.AddComponent<ItemColor>(CId.ItemColor);
			itemColor.id = colorId;
			item.AddComponent(CId.UpdateViewColor);
			AddItemView("Prefabs/Game/Items/QuestionBoxPrefab");
			AddSerialization("types", "Q");
			AddSerialization("colors", colors.GetColorCode(colorId));
		}

		/// <summary>
		/// Question gem with the same components and code as InitQuestionBox, using the question
		/// prefab.
		/// </summary>
		public void InitQuestionGem(Entity item, int index, ColorId colorId)
		{
			_item = item;
			_index = index;
			Reset();
			AddItemType(ItemTypeId.Question);
			AddBoardPosition(LayerId.Items);
			AddScreenPosition();
			AddHitpoints(1);
			AddScoreValue(settings.scoreItem);
			AddMarkLevel(MarkLevelConstants.Question);
			item.AddComponent(CId.Swappable);
			item.AddComponent(CId.Movable);
			item.AddComponent(CId.Dissolvable);
			item.AddComponent(CId.Charging);
			item.AddComponent(CId.Magnetic);
			item.AddComponent(CId.TargetableByBoss);
			item.AddComponent(CId.Infectable);
			item.AddComponent(CId.Climbable);
			item.AddComponent(CId.SpawnItem);
			item.AddComponent(CId.PreventRainSpawning);
			item.AddComponent(CId.UntargetableByCompanion);
			// Color
			var itemColor = item.AddComponent<ItemColor>(CId.ItemColor);
			itemColor.id = colorId;
			item.AddComponent(CId.UpdateViewColor);
			AddItemView("Prefabs/Game/Items/QuestionPrefab");
			AddSerialization("types", "Q");
			AddSerialization("colors", colors.GetColorCode(colorId));
		}
		#endregion

		#region Boost
		/// <summary>
		/// Boost views set only _item, then reset the entity and attach the boost prefab. They get
		/// no type, position or serialization.
		/// </summary>
		public void InitBoostItem(Entity item)
		{
			_item = item;
			Reset();
			AddItemView("Prefabs/Game/Boosts/BoostView");
		}

		/// <summary>
		/// Same as InitBoostItem with the BoostView_5 prefab.
		/// </summary>
		public void InitBoostItem_5(Entity item)
		{
			_item = item;
			Reset();
			AddItemView("Prefabs/Game/Boosts/BoostView_5");
		}

		#endregion


		/// <summary>
		/// Maps a one-character cover code to its Init method. Unknown codes leave the entity
		/// untouched. Codes are per layer: P here is a portal exit, while in InitField it is a
		/// pipe. Covers built from here use their default hitpoints argument only when
		/// initFromLevelData is false.
		/// </summary>
		public void InitCover(Entity item, string type, int index, bool initFromLevelData)
		{
			switch (type)
			{
				case "#":
					InitCagedCover(item, index, initFromLevelData);
					break;
				case "Z":
					InitNetCover(item, index, initFromLevelData);
					break;
				case "z":
					InitNetFactoryCover(item, index, initFromLevelData);
					break;
				case "J":
					InitTapeCover(item, index, initFromLevelData);
					break;
				case "-":
					InitNoneItem(item, index, LayerId.Covers);
					break;
				case "M":
					InitMagnetCover(item, index);
					break;
				case "p":
					InitPortalEntrance(item, index, initFromLevelData);
					break;
				case "P":
					InitPortalExit(item, index, initFromLevelData);
					break;
				case "S":
					InitSpawnClimberCover(item, index);
					break;
				case "y":
					InitLock(item, index, initFromLevelData);
					break;
				case "V":
					InitConverterCover(item, index);
					break;
			}
		}

		/// <summary>
		/// Placeholder on any layer, code o. It is invisible and magnetic and stops hits and
		/// destroys, but has no screen position or view.
		/// </summary>
		public void InitEmptyItem(Entity item, int index, LayerId layerId)
		{
			_item = item;
			_index = index;

			Reset();

			AddItemType(ItemTypeId.Empty);
			item.AddComponent(CId.Empty);
			item.AddComponent(CId.Magnetic);
			item.AddComponent(CId.HitStopping);
			item.AddComponent(CId.DestroyStopping);
			item.AddComponent(CId.Invisible);
			AddBoardPosition(layerId);
			AddSerialization("types", "o");
		}

		/// <summary>
		/// Field-layer dispatch: - empty, O normal, A spawning, X background, C creator, E exit, N
		/// enter, Q treasure enter, m magnet, H switcher, P pipe. Other codes do nothing.
		/// </summary>
		public void InitField(Entity item, string type, int index, bool initFromLevelData)
		{
			switch (type)
			{
				case "-":
					InitEmptyField(item, index);
					break;
				case "O":
					InitNormalField(item, index);
					break;
				case "A":
					InitSpawningField(item, index);
					break;
				case "X":
					InitBackgroundField(item, index, initFromLevelData);
					break;
				case "C":
					InitCreatorFields(item, index, initFromLevelData);
					break;
				case "E":
					InitExitField(item, index);
					break;
				case "N":
					InitEnterField(item, index);
					break;
				case "Q":
					InitTreasureEnterField(item, index);
					break;
				case "m":
					InitMagnetField(item, index);
					break;
				case "H":
					InitSwitcherField(item, index);
					break;
				case "P":
					InitPipeField(item, index);
					break;
			}
		}

		/// <summary>
		/// Marks a cell on the given layer as holding nothing: ItemType None, the None component
		/// and a board position.
		/// </summary>
		public void InitNoneItem(Entity item, int index, LayerId layerId)
		{
			_item = item;
			_index = index;
			Reset();
			AddItemType(ItemTypeId.None);
			item.AddComponent(CId.None);
			AddBoardPosition(layerId);
		}

		/// <summary>
		/// Tutorial-layer dispatch: O cover, X blocker, - none. Other codes do nothing.
		/// </summary>
		public void InitTutorial(Entity item, string type, int index)
		{
			switch (type)
			{
				case "O":
					InitTutorialCover(item, index);
					break;
				case "X":
					InitTutorialBlocker(item, index);
					break;
				case "-":
					InitNoneItem(item, index, LayerId.Tutorial);
					break;
			}
		}

		#region init Key
		/// <summary>
		/// Colored key with a color-specific prefab. It is serialized as y, the same code as the
		/// lock cover, and is marked NoChangeColor.
		/// </summary>
		public void InitKey(Entity item, int index, ColorId colorId)
		{
			_item = item;
			_index = index;
			Reset();
			AddItemType(ItemTypeId.Key);
			AddBoardPosition(LayerId.Items);
			AddScreenPosition();
			AddHitpoints(1);
			AddScoreValue(settings.scoreItem);

			item.AddComponent(CId.Swappable);
			item.AddComponent(CId.Movable);
			item.AddComponent(CId.Dissolvable);
			item.AddComponent(CId.Charging);
			item.AddComponent(CId.Climbable);
			item.AddComponent(CId.Eatable);
			item.AddComponent(CId.TargetableByBoss);
			item.AddComponent(CId.Magnetic);
			item.AddComponent(CId.Key);
			item.AddComponent(CId.NoChangeColor);
			item.AddComponent(CId.UntargetableByCompanion);
			item.AddComponent(CId.PreventRainSpawning);
			// Color

			var itemColor = item.AddComponent<ItemColor>(CId.ItemColor);

			itemColor.id = colorId;
			var spriteId = colors.GetSpriteId(colorId);
			AddSerialization("types", "y");
			AddSerialization("colors", colors.GetColorCode(colorId));
			AddItemView("Prefabs/Game/Items/KeyPrefab_" + spriteId);
		}
		#endregion

		#region - Countdown Bomb
		/// <summary>
		/// Countdown bomb on the Items layer. hitpoints is used twice: as Hitpoints and as the
		/// round count in the CountDownBomb slot, which is also sent to the view. The type string
		/// picks the effect by matching CountDownBombTypeID. With no match the item gets no
		/// ItemType and no view.
		/// </summary>
		public void InitCountDownBomb(Entity item, int index, string type, int hitpoints)
		{
			_item = item;
			_index = index;

			Reset();
			AddBoardPosition(LayerId.Items);
			AddScreenPosition();
			item.AddComponent(CId.UntargetableByCompanion);
			item.AddComponent(CId.HittableByNeighbor);
			item.AddComponent(CId.Movable);
			item.AddComponent(CId.Dissolvable);
			item.AddComponent(CId.LayerScoring);
			item.AddComponent(CId.Swappable);
			item.AddComponent(CId.HitStopping);
			item.AddComponent(CId.Climbable);
			item.AddComponent(CId.Eatable);
			item.AddComponent<Score_Scale>(CId.Score_Scale);
			item.AddComponent(CId.ActivateOnceOnHit);
			item.AddComponent(CId.ToActivateOnceOnHit);

			AddSerialization("types","k");
			AddHitpoints(hitpoints);
			item.AddComponent(CId.CanExploding);

			if(CountDownBombTypeID.Bullet == type)
			{
				item.AddComponent(CId.BulletShooting);
				AddItemType(ItemTypeId.CountDownBomb_Bullet);
				AddItemView("Prefabs/Game/Items/CountDownDirtBulletPrefab");
			}
			else if(CountDownBombTypeID.Bomb == type)
			{
				AddItemType(ItemTypeId.CountDownBomb_Bomb);
				Exploding exploding = item.AddComponent<Exploding>(CId.Exploding);
				exploding.radius = 1;
				exploding.amount = 1;
				exploding.destroyAllLayers = settings.bombDestroysAllLayers;
				AddItemView("Prefabs/Game/Items/CountDownDirtBombPrefab");
			}
			else if(CountDownBombTypeID.Rainbow == type)
			{
				AddItemType(ItemTypeId.CountDownBomb_Rainbow);
				item.AddComponent(CId.ColorSolving);
				AddItemView("Prefabs/Game/Items/CountDownDirtRainbowPrefab");
			}
			else if(CountDownBombTypeID.StarBullet == type)
			{
				AddItemType(ItemTypeId.CountDownBomb_StarBullet);
				item.AddComponent(CId.StarShooting);
				AddItemView("Prefabs/Game/Items/CountDownDirtStarbombPrefab");
			}
			else if(CountDownBombTypeID.TriBullet == type)
			{
				AddItemType(ItemTypeId.CountDownBomb_TriBullet);
				item.AddComponent(CId.BombShooting);
				AddItemView("Prefabs/Game/Items/CountDownDirtTriBulletPrefab");
			}

			AddScoreColor(Hex4Color.ORANGE);
			// The round count is copied from hitpoints after the branches, so both start equal.
			// Hitpoints 3 gives a count of 3.
			RoundCount roundComp = item.AddComponent<RoundCount>(CId.CountDownBomb);
			roundComp.roundCount = hitpoints;

			AddCountDownEvent(item, roundComp.roundCount);
		}

		/// <summary>
		/// Countdown bomb that blocks and stops destroys. It is not swappable, and it counts in the
		/// CountDownRoundEndBomb slot. The type branches mirror InitCountDownBomb, using stone
		/// prefabs and CountDownStoneBombTypeID.
		/// </summary>
		public void InitCountDownStoneBomb(Entity item, int index, string type, int roundCount)
		{
			_item = item;
			_index = index;

			Reset();
			AddBoardPosition(LayerId.Items);
			AddScreenPosition();
			RoundCount roundComp = item.AddComponent<RoundCount>(CId.CountDownRoundEndBomb);
			roundComp.roundCount = roundCount;
			item.AddComponent(CId.Blocking);
			item.AddComponent(CId.BlockShootingAndExplosions);
			item.AddComponent(CId.UntargetableByCompanion);
			item.AddComponent(CId.DestroyStopping);

			AddSerialization("types","U");
			item.AddComponent(CId.CanExploding);
			if(CountDownStoneBombTypeID.Bullet == type)
			{
				//SeItemTypes for count down stone bomb bullet
				item.AddComponent(CId.BulletShooting);
				AddItemType(ItemTypeId.CountDownStoneBomb_Bullet);
				AddItemView("Prefabs/Game/Items/CountDownStoneBulletPrefab");
			}
			else if(CountDownStoneBombTypeID.Bomb == type)
			{
				//SeItemTypes for count down stone bomb bomb
				AddItemType(ItemTypeId.CountDownStoneBomb_Bomb);
				Exploding exploding = item.AddComponent<Exploding>(CId.Exploding);
				exploding.radius = 1;
				exploding.amount = 1;
				exploding.destroyAllLayers = settings.bombDestroysAllLayers;
				AddItemView("Prefabs/Game/Items/CountDownStoneBombPrefab");
			}
			else if(CountDownStoneBombTypeID.Rainbow == type)
			{
				//SeItemTypes for count down stone bomb rainbow
				AddItemType(ItemTypeId.CountDownStoneBomb_Rainbow);
				item.AddComponent(CId.ColorSolving);
				AddItemView("Prefabs/Game/Items/CountDownStoneRainbowPrefab");
			}
			else if(CountDownStoneBombTypeID.StarBullet == type)
			{
				//SeItemTypes for count down stone bomb star bullet
				AddItemType(ItemTypeId.CountDownStoneBomb_StarBullet);
				item.AddComponent(CId.StarShooting);
				AddItemView("Prefabs/Game/Items/CountDownStoneStarbombPrefab");
			}
			else if(CountDownStoneBombTypeID.TriBullet == type)
			{
				AddItemType(ItemTypeId.CountDownStoneBomb_TriBullet);
				item.AddComponent(CId.BombShooting);
				AddItemView("Prefabs/Game/Items/CountDownStoneTriBulletPrefab");
			}

			AddCountDownEvent(item, roundComp.roundCount);
		}

		/// <summary>
		/// Ensures the event list exists, appends a CountDown event and stores roundCount under
		/// count_down in that event's options.
		/// </summary>
		private void AddCountDownEvent(Entity item, int roundCount)
		{
			ItemEvents itemEvents = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
			ItemEvents.Event newEvent = new ItemEvents.Event
				{
					id = ItemEventId.CountDown
				};
			itemEvents.events.Add(newEvent);
			newEvent.options ["count_down"] = roundCount;
		}
		#endregion



		#region - Dirt
		/// <summary>
		/// Dirt gem: hitpoints from the level or the argument, HittableByNeighbor, orange score
		/// color and code d.
		/// </summary>
		public void InitDirtGem(Entity item, int index, bool initFromLevelData = false, int hitpoints = 1)
		{
			_item = item;
			_index = index;

			Reset();
			AddItemType(ItemTypeId.Dirt);
			AddBoardPosition(LayerId.Items);
			AddScreenPosition();
			item.AddComponent(CId.HittableByNeighbor);
			item.AddComponent(CId.Movable);
			item.AddComponent(CId.Dissolvable);
			item.AddComponent(CId.LayerScoring);
			item.AddComponent(CId.Swappable);
			item.AddComponent(CId.HitStopping);
			item.AddComponent(CId.Climbable);
			item.AddComponent(CId.AlternativeHailstormTarget);
			item.AddComponent(CId.Eatable);
			item.AddComponent(CId.UntargetableByCompanion);
			item.AddComponent<Score_Scale>(CId.Score_Scale);

			if (initFromLevelData)
			{
				hitpoints = AddHitpointsFromLevel(LayerId.Items);
			}
			else
			{
				AddHitpoints(hitpoints);
			}
			InitializeHitpointsView(hitpoints);
			AddScoreColor(Hex4Color.ORANGE);
			AddSerialization("types", "d");
			AddSerialization("hitpoints", hitpoints.ToString());
			AddItemView("Prefabs/Game/Items/DirtPrefab");
		}
		#endregion

		#region - Dropper
		/// <summary>
		/// Collectible dropping item. The given type picks the sprite and code through GetSprite
		/// and GetSerialization. The sound plays at the droppable exit.
		/// </summary>
		public void InitDroppingItem(Entity item, int index, ItemTypeId typeId)
		{
			_item = item;
			_index = index;
			Reset();
			AddItemType(typeId);
			AddBoardPosition(LayerId.Items);
			AddScreenPosition();
			AddScoreValue(settings.scoreObjectiveLayer);
			item.AddComponent(CId.Swappable);
			item.AddComponent(CId.Movable);
			item.AddComponent(CId.Droppable);
			item.AddComponent(CId.Dissolvable);
			item.AddComponent(CId.Slipping);
			item.AddComponent(CId.Climbable);
			item.AddComponent(CId.UntargetableByCompanion);
			item.AddComponent(CId.NoConverted);
			AddLayer(GetSprite(typeId), LayerId.Items);
			AddSerialization("types", GetSerialization(typeId));
			AddItemView("Prefabs/Game/Items/DroppingItemPrefab");
			AddSound(CId.PlaySoundAtDroppableExit, AudioId.CollectFish);
		}
		/// <summary>
		/// Drop3 gives :, Drop2 gives |, and any other type gives !.
		/// </summary>
		private string GetSerialization(ItemTypeId id)
		{
			switch (id)
			{
				case ItemTypeId.Drop3: return ":";
				case ItemTypeId.Drop2: return "|";
				default: return "!";
			}
		}
		/// <summary>
		/// diamond3 and diamond2 for those two types, diamond1 for any other.
		/// </summary>
		private string GetSprite(ItemTypeId id)
		{
			switch (id)
			{
				case ItemTypeId.Drop3: return "diamond3";
				case ItemTypeId.Drop2: return "diamond2";
				default: return "diamond1";
			}
		}
		#endregion

		#region - ICan
		/// <summary>
		/// Blocking item with hitpoints from the level or the argument. It is hittable by
		/// neighbors, blocks shooting and explosions, and plays RemoveFishCan on layer hits. Code
		/// i.
		/// </summary>
		public void InitIcanItem(Entity item, int index, bool initFromLevelData = false, int hitpoints = 1)
		{
			_item = item;
			_index = index;

			AddItemType(ItemTypeId.Ican);
			AddBoardPosition(LayerId.Items);
			AddScreenPosition();
			item.AddComponent(CId.Blocking);
			item.AddComponent(CId.HittableByNeighbor);
			item.AddComponent(CId.Dissolvable);
			item.AddComponent(CId.LayerScoring);
			item.AddComponent(CId.HitStopping);
			item.AddComponent(CId.Climbable);
			item.AddComponent(CId.AlternativeHailstormTarget);
			item.AddComponent(CId.Eatable);
			item.AddComponent(CId.UntargetableByCompanion);
			item.AddComponent(CId.BlockShootingAndExplosions);
			item.AddComponent<Score_Scale>(CId.Score_Scale);
			AddScoreColor(Hex4Color.ORANGE);
			if (initFromLevelData)
			{
				hitpoints = AddHitpointsFromLevel(LayerId.Items);
			}
			else
			{
				AddHitpoints(hitpoints);
			}

			AddSerialization("types", "i");
			AddSerialization("hitpoints", hitpoints.ToString());
			InitializeHitpointsView(hitpoints);
			AddItemView("Prefabs/Game/Items/IcanPrefab");
			AddSound(CId.PlaySoundAtLayerHit, AudioId.RemoveFishCan);
		} 
		#endregion

		#region - Layered
		/// <summary>
		/// Same components as InitIcanItem without BlockShootingAndExplosions, with code = and the
		/// fish can prefab.
		/// </summary>
		public void InitLayeredItem(
			Entity item,
			int index,
			bool initFromLevelData = false,
			 int hitpoints = 1
		)
		{
			_item = item;
			_index = index;
			AddItemType(ItemTypeId.Layered);
			AddBoardPosition(LayerId.Items);
			AddScreenPosition();
			item.AddComponent(CId.Blocking);
			item.AddComponent(CId.HittableByNeighbor);
			item.AddComponent(CId.Dissolvable);
			item.AddComponent(CId.LayerScoring);
			item.AddComponent(CId.HitStopping);
			item.AddComponent(CId.Climbable);
			item.AddComponent(CId.AlternativeHailstormTarget);
			item.AddComponent(CId.Eatable);
			item.AddComponent(CId.UntargetableByCompanion);
			item.AddComponent<Score_Scale>(CId.Score_Scale);
			AddScoreColor(Hex4Color.ORANGE);
			
			if (initFromLevelData)
			{
				hitpoints = AddHitpointsFromLevel(LayerId.Items);
			}
			else
			{
				AddHitpoints(hitpoints);
			}
			AddSerialization("types", "=");
			AddSerialization("hitpoints", hitpoints.ToString());
			InitializeHitpointsView(hitpoints);
			AddItemView("Prefabs/Game/Items/FishcanPrefab");
			AddSound(CId.PlaySoundAtLayerHit, AudioId.RemoveFishCan);
		}
		#endregion

		#region - Stone
		/// <summary>
		/// Stone: blocking, blocks shooting and explosions, and stops destroys. No hitpoints are
		/// given. Code T.
		/// </summary>
		public void InitStone(Entity item, int index)
		{
			_item = item;
			_index = index;
			Reset();
			AddItemType(ItemTypeId.Stone);
			AddMarkLevel(MarkLevelConstants.Stone);
			AddBoardPosition(LayerId.Items);
			AddScreenPosition();
			item.AddComponent(CId.Blocking);
			item.AddComponent(CId.BlockShootingAndExplosions);
			item.AddComponent(CId.UntargetableByCompanion);
			item.AddComponent(CId.DestroyStopping);
			AddSerialization("types", "T");
			AddItemView("Prefabs/Game/Items/StonePrefab");
		}
		#endregion

		#region - StoneBomb
		/// <summary>
		/// Stone bomb whose effect comes from the Items options cell, matched against
		/// StoneBombTypeID constants in order. Bomb and double bomb differ only in radius, 1
		/// against 2. The type-specific ItemType and prefab are set inside the matching branch.
		/// With no match, neither is set.
		/// </summary>
		public void InitStoneBomb(Entity item, int index)
		{
			_item = item;
			_index = index;

			Reset();
			AddBoardPosition(LayerId.Items);
			AddScreenPosition();
			item.AddComponent(CId.StoneBomb);
			item.AddComponent(CId.Blocking);
			item.AddComponent(CId.ActivateOnceOnHit);
			item.AddComponent(CId.ToActivateOnceOnHit);

			item.AddComponent(CId.BlockShootingAndExplosions);
			item.AddComponent(CId.UntargetableByCompanion);
			item.AddComponent(CId.DestroyStopping);
			AddSerialization("types", "U");
			item.AddComponent(CId.CanExploding);
			string option = GetStringFromLevel(LayerId.Items, "options", _index);
			if (StoneBombTypeID.Bullet == option)
			{
				item.AddComponent(CId.BulletShooting);
				AddItemType(ItemTypeId.StoneBomb_Bullet);
				AddItemView("Prefabs/Game/Items/StoneBulletPrefab");
			}
			else if (StoneBombTypeID.Bomb == option)
			{
				AddItemType(ItemTypeId.StoneBomb_Bomb);
				Exploding exploding = item.AddComponent<Exploding>(CId.Exploding);
				exploding.radius = 1;
				exploding.amount = 1;
				exploding.destroyAllLayers = settings.bombDestroysAllLayers;
				AddItemView("Prefabs/Game/Items/StoneBombPrefab");
			}
			else if (StoneBombTypeID.DoubleBomb == option)
			{
				AddItemType(ItemTypeId.StoneBomb_DoubleBomb);
				Exploding exploding = item.AddComponent<Exploding>(CId.Exploding);
				exploding.radius = 2;
				exploding.amount = 1;
				exploding.destroyAllLayers = settings.bombDestroysAllLayers;
				AddItemView("Prefabs/Game/Items/StoneDoubleBombPrefab");
			}
			else if (StoneBombTypeID.DoubleRainbow == option)
			{
				AddItemType(ItemTypeId.StoneBomb_DoubleRainbow);
				item.AddComponent(CId.ColorSweeping);
				AddItemView("Prefabs/Game/Items/StoneDoubleRainbowPrefab");
			}
			else if (StoneBombTypeID.Rainbow == option)
			{
				AddItemType(ItemTypeId.StoneBomb_Rainbow);
				item.AddComponent(CId.ColorSolving);
				AddItemView("Prefabs/Game/Items/StoneRainbowPrefab");
			}
			else if (StoneBombTypeID.StarBullet == option)
			{
				AddItemType(ItemTypeId.StoneBomb_StarBullet);
				item.AddComponent(CId.StarShooting);
				AddItemView("Prefabs/Game/Items/StoneStarbombPrefab");
			}
			else if(StoneBombTypeID.TriBullet == option)
			{
				AddItemType(ItemTypeId.StoneBomb_TriBullet);
				item.AddComponent(CId.BombShooting);
				AddItemView("Prefabs/Game/Items/StoneTriBulletPrefab");
			}

		}
		#endregion

		#region ViralItem
		/// <summary>
		/// Viral factory: a FactoryType.VIRAL factory that also carries Viral and is blocking and
		/// slippery. Code W.
		/// </summary>
		public void InitViralFactoryItem(Entity item, int index)
		{
			_item = item;
			_index = index;
			Reset();
			AddItemType(ItemTypeId.ViralFactory);
			AddBoardPosition(LayerId.Items);
			AddScreenPosition();
			AddSerialization("types", "W");
			item.AddComponent(CId.Viral);
			var type = item.AddComponent<FactoryType>(CId.Factory);
			type.type = FactoryType.VIRAL;
			item.AddComponent(CId.Blocking);
			item.AddComponent(CId.Slippery);
			item.AddComponent(CId.UntargetableByCompanion);
			AddItemView("Prefabs/Game/Items/ViralFactoryPrefab");
		}

		/// <summary>
		/// Viral item with one hitpoint, orange score color, layer scoring and the RemoveCheese
		/// sound. Code V, the same code the converter cover writes.
		/// </summary>
		public void InitViralItem(Entity item, int index)
		{
			_item = item;
			_index = index;
			Reset();
			AddItemType(ItemTypeId.Viral);
			AddBoardPosition(LayerId.Items);
			AddScreenPosition();
			AddSerialization("types", "V");
			AddHitpoints(1);
			AddScoreColor(Hex4Color.ORANGE);
			item.AddComponent(CId.HittableByNeighbor);
			item.AddComponent(CId.Dissolvable);
			item.AddComponent(CId.Blocking);
			item.AddComponent(CId.LayerScoring);
			item.AddComponent(CId.Viral);
			item.AddComponent(CId.HitStopping);
			item.AddComponent(CId.Climbable);
			item.AddComponent(CId.AlternativeHailstormTarget);
			item.AddComponent(CId.Eatable);
			item.AddComponent(CId.UntargetableByCompanion);
			item.AddComponent<Score_Scale>(CId.Score_Scale);
			AddItemView("Prefabs/Game/Items/ViralItemPrefab");
			AddSound(CId.PlaySoundAtLayerHit, AudioId.RemoveCheese);
		}
		#endregion
		#endregion

		#region Portals
		/// <summary>
		/// Portal entrance on the Covers layer. The connection id comes from the options cell when
		/// initFromLevelData is true, and otherwise from option, which is empty by default.
		/// InitPortalExit follows the same rule.
		/// </summary>
		public void InitPortalEntrance(Entity item, int index, bool initFromLevelData, string option = "")
		{
			_item = item;
			_index = index;
			Reset();

			AddItemType(ItemTypeId.PortalEntrance);
			AddBoardPosition(LayerId.Covers);
			AddScreenPosition();
			AddSerialization("types", "p");
			item.AddComponent(CId.PortalEntrance);
			item.AddComponent(CId.UntargetableByCompanion);

			if (initFromLevelData)
			{
				option = GetStringFromLevel(LayerId.Covers, "options", _index);
			}
			_item.AddComponent<Connection>(CId.Connection).id = option;
			var prefabId = "Prefabs/Game/Items/PortalEntrancePrefab";

			AddItemView(prefabId);
		}

		/// <summary>
		/// Portal exit with code P. The connection id is taken in the same way as for the entrance.
		/// </summary>
		public void InitPortalExit(Entity item, int index, bool initFromLevelData, string option = "")
		{
			_item = item;
			_index = index;
			Reset();
			AddItemType(ItemTypeId.PortalExit);
			AddBoardPosition(LayerId.Covers);
			AddScreenPosition();
			AddSerialization("types", "P");
			item.AddComponent(CId.PortalExit);
			item.AddComponent(CId.UntargetableByCompanion);

			if (initFromLevelData)
			{
				option = GetStringFromLevel(LayerId.Covers, "options", _index);
			}
			_item.AddComponent<Connection>(CId.Connection).id = option;
			var prefabId = "Prefabs/Game/Items/PortalExitPrefab";
			AddItemView(prefabId);
		}
		#endregion

		#region Normal
		#region - Bomb
		/// <summary>
		/// Standard bomb: radius 1, explosion amount from settings.bombExplosions, auto-merging and
		/// always swappable, purple_droid layer, code b.
		/// </summary>
		public void InitBomb(Entity item, int index)
		{
			_item = item;
			_index = index;
			Reset();
			AddItemType(ItemTypeId.Bomb);
			AddBoardPosition(LayerId.Items);
			AddScreenPosition();
			AddHitpoints(1);
			AddScoreValue(settings.scoreBomb);

			item.AddComponent(CId.Dissolvable);
			item.AddComponent(CId.Swappable);
			item.AddComponent(CId.AlwaysSwappable);
			item.AddComponent(CId.AutoMerging);
			item.AddComponent(CId.Movable);
			item.AddComponent(CId.Climbable);
			item.AddComponent(CId.Eatable);
			item.AddComponent(CId.UntargetableByCompanion);
			item.AddComponent(CId.CanExploding);
			item.AddComponent(CId.ActivateOnceOnHit);
			item.AddComponent(CId.ToActivateOnceOnHit);
			item.AddComponent(CId.DissolveAfterActivation);
			var exploding = item.AddComponent<Exploding>(CId.Exploding);
			exploding.radius = 1;
			exploding.amount = settings.bombExplosions;
			exploding.destroyAllLayers = settings.bombDestroysAllLayers;
			item.AddComponent(CId.Activatable);
			AddScoreColor(Hex4Color.PURPLE);
			RunIdleAnimation();
			AddLayer("purple_droid", LayerId.Items);
			AddSerialization("types", "b");
			AddItemView("Prefabs/Game/Items/BombPrefab");
		}
		#endregion

		#region - Bullet
		/// <summary>
		/// Bullet: shoots instead of exploding, has no Exploding component, and AddItemType
		/// shortens its destroy delay by 0.12.
		/// </summary>
		public void InitBullet(Entity item, int index)
		{
			_item = item;
			_index = index;
			Reset();
			AddItemType(ItemTypeId.Bullet);

			AddBoardPosition(LayerId.Items);
			AddScreenPosition();
			AddHitpoints(1);
			AddScoreValue(settings.scoreBullet);
			item.AddComponent(CId.Dissolvable);
			item.AddComponent(CId.Swappable);
			item.AddComponent(CId.AlwaysSwappable);
			item.AddComponent(CId.AutoMerging);
			item.AddComponent(CId.Movable);
			item.AddComponent(CId.BulletShooting);
			item.AddComponent(CId.ActivateOnceOnHit);
			item.AddComponent(CId.ToActivateOnceOnHit);
			item.AddComponent(CId.DissolveAfterActivation);
			item.AddComponent(CId.Activatable);
			item.AddComponent(CId.Climbable);
			item.AddComponent(CId.Eatable);
			item.AddComponent(CId.UntargetableByCompanion);
			item.AddComponent(CId.CanExploding);
			AddScoreColor(Hex4Color.PURPLE);
			RunIdleAnimation();
			AddLayer("purple_droid", LayerId.Items);
			AddSerialization("types", "s");
			AddItemView("Prefabs/Game/Items/BulletPrefab");
		}
		#endregion

		#region - ColorBomb
		/// <summary>
		/// Colored bomb. Unlike InitBomb it is not always swappable or auto-merging, is tied to
		/// colorId, and prevents super gem creation. The layer sprite is fixed to bomb_color_green
		/// with useSpreteId true. InitColorBombWithSprite takes the sprite from the caller and uses
		/// the normal color bomb prefab.
		/// </summary>
		public void InitColorBomb(Entity item, int index, ColorId colorId)
		{
			_item = item;
			_index = index;
			Reset();
			AddItemType(ItemTypeId.ColorBomb);
			AddBoardPosition(LayerId.Items);
			AddScreenPosition();
			AddHitpoints(1);
			AddScoreValue(settings.scoreBomb);
			item.AddComponent(CId.Dissolvable);
			item.AddComponent(CId.Swappable);
			item.AddComponent(CId.Movable);
			item.AddComponent(CId.Climbable);
			item.AddComponent(CId.Eatable);
			item.AddComponent(CId.UntargetableByCompanion);
			item.AddComponent(CId.PreventSuperGemCreation);
			item.AddComponent(CId.CanExploding);
			item.AddComponent(CId.NoChangeColor);
			var itemColor = item.AddComponent<ItemColor>(CId.ItemColor);
			itemColor.id = colorId;
			item.AddComponent(CId.ActivateOnceOnHit);
			item.AddComponent(CId.ToActivateOnceOnHit);
			item.AddComponent(CId.DissolveAfterActivation);
			var exploding = item.AddComponent<Exploding>(CId.Exploding);
			exploding.radius = 1;
			exploding.amount = settings.bombExplosions;
			exploding.destroyAllLayers = settings.bombDestroysAllLayers;
			item.AddComponent(CId.Activatable);
			AddScoreColor(Hex4Color.PURPLE);
			RunIdleAnimation();
			AddLayer("bomb_color_green", LayerId.Items, 0, null, true);
			AddSerialization("types", "b");
			AddItemView("Prefabs/Game/Items/ColorBombPrefab");
		}

		public void InitColorBombWithSprite(Entity item, int index, ColorId colorId, string spriteId)
		{
			_item = item;
			_index = index;
			Reset();
			AddItemType(ItemTypeId.ColorBomb);
			AddBoardPosition(LayerId.Items);
			AddScreenPosition();
			AddHitpoints(1);
			AddScoreValue(settings.scoreBomb);
			item.AddComponent(CId.Dissolvable);
			item.AddComponent(CId.Swappable);
			item.AddComponent(CId.Movable);
			item.AddComponent(CId.Climbable);
			item.AddComponent(CId.Eatable);
			item.AddComponent(CId.UntargetableByCompanion);
			item.AddComponent(CId.PreventSuperGemCreation);
			item.AddComponent(CId.CanExploding);
			item.AddComponent(CId.NoChangeColor);
			var itemColor = item.AddComponent<ItemColor>(CId.ItemColor);
			itemColor.id = colorId;
			item.AddComponent(CId.ActivateOnceOnHit);
			item.AddComponent(CId.ToActivateOnceOnHit);
			item.AddComponent(CId.DissolveAfterActivation);
			var exploding = item.AddComponent<Exploding>(CId.Exploding);
			exploding.radius = 1;
			exploding.amount = settings.bombExplosions;
			exploding.destroyAllLayers = settings.bombDestroysAllLayers;
			item.AddComponent(CId.Activatable);
			AddScoreColor(Hex4Color.PURPLE);
			RunIdleAnimation();
			AddLayer(spriteId, LayerId.Items, 0, null, true);
			AddSerialization("types", "b");
			AddItemView("Prefabs/Game/Items/ColorBombNormalPrefab");
		}
		#endregion

		#region - ColorBullet
		/// <summary>
		/// Colored bullet with shooting direction 0 and the fixed sprite bullet_color_blue. The
		/// WithSprite variant differs only in using the caller's sprite.
		/// </summary>
		public void InitColorBullet(Entity item, int index, ColorId colorId)
		{
			_item = item;
			_index = index;
			Reset();
			AddItemType(ItemTypeId.Bullet);
			AddBoardPosition(LayerId.Items);
			AddScreenPosition();
			AddHitpoints(1);
			AddScoreValue(settings.scoreBullet);
			item.AddComponent(CId.Dissolvable);
			item.AddComponent(CId.Swappable);
			item.AddComponent(CId.Movable);
			item.AddComponent(CId.BulletShooting);
			item.AddComponent(CId.Climbable);
			item.AddComponent(CId.Eatable);
			item.AddComponent(CId.UntargetableByCompanion);
			item.AddComponent(CId.PreventSuperGemCreation);
			item.AddComponent(CId.CanExploding);
			item.AddComponent(CId.NoChangeColor);
			var itemColor = item.AddComponent<ItemColor>(CId.ItemColor);
			itemColor.id = colorId;
			item.AddComponent(CId.ActivateOnceOnHit);
			item.AddComponent(CId.ToActivateOnceOnHit);
			item.AddComponent(CId.DissolveAfterActivation);
			item.AddComponent(CId.Activatable);
			var shootingComp = item.AddComponent<ShootingDirection>(CId.ShootingDirection);
			shootingComp.direction = 0;
			AddScoreColor(Hex4Color.PURPLE);
			RunIdleAnimation();
			AddLayer("bullet_color_blue", LayerId.Items, 0, null, true);
			AddSerialization("types", "s");
			AddItemView("Prefabs/Game/Items/ColorBulletPrefab");
		}

		public void InitColorBulletWithSprite(Entity item, int index, ColorId colorId, string spriteId)
		{
			_item = item;
			_index = index;
			Reset();
			AddItemType(ItemTypeId.Bullet);
			AddBoardPosition(LayerId.Items);
			AddScreenPosition();
			AddHitpoints(1);
			AddScoreValue(settings.scoreBullet);
			item.AddComponent(CId.Dissolvable);
			item.AddComponent(CId.Swappable);
			item.AddComponent(CId.Movable);
			item.AddComponent(CId.BulletShooting);
			item.AddComponent(CId.Climbable);
			item.AddComponent(CId.Eatable);
			item.AddComponent(CId.UntargetableByCompanion);
			item.AddComponent(CId.PreventSuperGemCreation);
			item.AddComponent(CId.CanExploding);
			item.AddComponent(CId.NoChangeColor);
			var itemColor = item.AddComponent<ItemColor>(CId.ItemColor);
			itemColor.id = colorId;
			item.AddComponent(CId.ActivateOnceOnHit);
			item.AddComponent(CId.ToActivateOnceOnHit);
			item.AddComponent(CId.DissolveAfterActivation);
			item.AddComponent(CId.Activatable);
			var shootingComp = item.AddComponent<ShootingDirection>(CId.ShootingDirection);
			shootingComp.direction = 0;
			AddScoreColor(Hex4Color.PURPLE);
			RunIdleAnimation();
			AddLayer(spriteId, LayerId.Items, 0, null, true);
			AddSerialization("types", "s");
			AddItemView("Prefabs/Game/Items/ColorBulletPrefab");
		}
		#endregion

		#region - ColorRainbow
		/// <summary>
		/// Colored rainbow: ColorSolving, rainbow score, fixed sprite rainbow_color_lightblue, code
		/// r. The WithSprite variant takes the sprite from the caller.
		/// </summary>
		public void InitColorRainbow(Entity item, int index, ColorId colorId)
		{
			_item = item;
			_index = index;
			Reset();
			AddItemType(ItemTypeId.Rainbow);
			AddBoardPosition(LayerId.Items);
			AddScreenPosition();
			AddHitpoints(1);
			AddScoreValue(settings.scoreRainbow);
			item.AddComponent(CId.Dissolvable);
			item.AddComponent(CId.Swappable);
			item.AddComponent(CId.Movable);
			item.AddComponent(CId.Climbable);
			item.AddComponent(CId.Eatable);
			item.AddComponent(CId.UntargetableByCompanion);
			item.AddComponent(CId.PreventSuperGemCreation);
			item.AddComponent(CId.ColorSolving);
			item.AddComponent(CId.NoChangeColor);
			var itemColor = item.AddComponent<ItemColor>(CId.ItemColor);
			itemColor.id = colorId;
			item.AddComponent(CId.ActivateOnceOnHit);
			item.AddComponent(CId.ToActivateOnceOnHit);
			item.AddComponent(CId.DissolveAfterActivation);
			item.AddComponent(CId.Activatable);

			AddScoreColor(Hex4Color.PURPLE);
			RunIdleAnimation();
			AddLayer("rainbow_color_lightblue", LayerId.Items, 0, null, true);
			AddSerialization("types", "r");
			AddItemView("Prefabs/Game/Items/ColorRainbowPrefab");
		}

		public void InitColorRainbowWithSprite(Entity item, int index, ColorId colorId, string spriteId)
		{
			_item = item;
			_index = index;
			Reset();
			AddItemType(ItemTypeId.Rainbow);
			AddBoardPosition(LayerId.Items);
			AddScreenPosition();
			AddHitpoints(1);
			AddScoreValue(settings.scoreRainbow);
			item.AddComponent(CId.Dissolvable);
			item.AddComponent(CId.Swappable);
			item.AddComponent(CId.Movable);
			item.AddComponent(CId.Climbable);
			item.AddComponent(CId.Eatable);
			item.AddComponent(CId.UntargetableByCompanion);
			item.AddComponent(CId.PreventSuperGemCreation);
			item.AddComponent(CId.ColorSolving);
			item.AddComponent(CId.NoChangeColor);
			var itemColor = item.AddComponent<ItemColor>(CId.ItemColor);
			itemColor.id = colorId;
			item.AddComponent(CId.ActivateOnceOnHit);
			item.AddComponent(CId.ToActivateOnceOnHit);
			item.AddComponent(CId.DissolveAfterActivation);
			item.AddComponent(CId.Activatable);

			AddScoreColor(Hex4Color.PURPLE);
			RunIdleAnimation();
			AddLayer(spriteId, LayerId.Items, 0, null, true);
			AddSerialization("types", "r");
			AddItemView("Prefabs/Game/Items/ColorRainbowPrefab");
		}
		#endregion

		#region - ColorStar
		/// <summary>
		/// Colored star. The score is scoreBomb * 2 scaled by scoreUltraModifier: 100 * 2 * 1.5
		/// stores 300. The fixed sprite is star_color_red, and the code is S.
		/// </summary>
		public void InitColorStar(Entity item, int index, ColorId colorId)
		{
			_item = item;
			_index = index;
			Reset();
			AddItemType(ItemTypeId.BulletStar);
			AddBoardPosition(LayerId.Items);
			AddScreenPosition();
			AddHitpoints(1);
			AddScoreValue(settings.scoreBomb * 2, settings.scoreUltraModifier);
			item.AddComponent(CId.Dissolvable);
			item.AddComponent(CId.Swappable);
			item.AddComponent(CId.Movable);
			item.AddComponent(CId.Climbable);
			item.AddComponent(CId.Eatable);
			item.AddComponent(CId.UntargetableByCompanion);
			item.AddComponent(CId.PreventSuperGemCreation);
			item.AddComponent(CId.CanExploding);
			item.AddComponent(CId.NoChangeColor);
			item.AddComponent(CId.StarShooting);
			var itemColor = item.AddComponent<ItemColor>(CId.ItemColor);
			itemColor.id = colorId;
			item.AddComponent(CId.ActivateOnceOnHit);
			item.AddComponent(CId.ToActivateOnceOnHit);
			item.AddComponent(CId.DissolveAfterActivation);
			item.AddComponent(CId.Activatable);
			AddScoreColor(Hex4Color.PURPLE);
			RunIdleAnimation();
			AddLayer("star_color_red", LayerId.Items, 0, null, true);
			AddSerialization("types", "S");
			AddItemView("Prefabs/Game/Items/ColorBulletStarPrefab");
		}

		/// <summary>
		/// Same as InitColorStar with the caller's sprite.
		/// </summary>
		public void InitColorStarWithSprite(Entity item, int index, ColorId colorId, string spriteId)
		{
			_item = item;
			_index = index;
			Reset();
			AddItemType(ItemTypeId.BulletStar);
			AddBoardPosition(LayerId.Items);
			AddScreenPosition();
			AddHitpoints(1);
			AddScoreValue(settings.scoreBomb * 2, settings.scoreUltraModifier);
			item.AddComponent(CId.Dissolvable);
			item.AddComponent(CId.Swappable);
			item.AddComponent(CId.Movable);
			item.AddComponent(CId.Climbable);
			item.AddComponent(CId.Eatable);
			item.AddComponent(CId.UntargetableByCompanion);
			item.AddComponent(CId.PreventSuperGemCreation);
			item.AddComponent(CId.CanExploding);
			item.AddComponent(CId.NoChangeColor);
			item.AddComponent(CId.StarShooting);
			var itemColor = item.AddComponent<ItemColor>(CId.ItemColor);
			itemColor.id = colorId;
			item.AddComponent(CId.ActivateOnceOnHit);
			item.AddComponent(CId.ToActivateOnceOnHit);
			item.AddComponent(CId.DissolveAfterActivation);
			item.AddComponent(CId.Activatable);
			AddScoreColor(Hex4Color.PURPLE);
			RunIdleAnimation();
			AddLayer(spriteId, LayerId.Items, 0, null, true);
			AddSerialization("types", "S");
			AddItemView("Prefabs/Game/Items/ColorBulletStarPrefab");
		}
		#endregion

		#region - ColorTribullet
		/// <summary>
		/// Colored tribullet. The score is scoreBomb + scoreBullet scaled by scoreUltraModifier:
		/// (100 + 80) * 1.5 stores 270. Shooting direction 0, code Z.
		/// </summary>
		public void InitColorTribullet(Entity item, int index, ColorId colorId)
		{
			_item = item;
			_index = index;
			Reset();
			AddItemType(ItemTypeId.BulletBomb);
			AddBoardPosition(LayerId.Items);
			AddScreenPosition();
			AddHitpoints(1);
			AddScoreValue(settings.scoreBomb + settings.scoreBullet, settings.scoreUltraModifier);
			item.AddComponent(CId.Dissolvable);
			item.AddComponent(CId.Swappable);
			item.AddComponent(CId.Movable);
			item.AddComponent(CId.Climbable);
			item.AddComponent(CId.Eatable);
			item.AddComponent(CId.UntargetableByCompanion);
			item.AddComponent(CId.PreventSuperGemCreation);
			item.AddComponent(CId.CanExploding);
			item.AddComponent(CId.NoChangeColor);
			item.AddComponent(CId.BombShooting);
			var itemColor = item.AddComponent<ItemColor>(CId.ItemColor);
			itemColor.id = colorId;
			item.AddComponent(CId.ActivateOnceOnHit);
			item.AddComponent(CId.ToActivateOnceOnHit);
			item.AddComponent(CId.DissolveAfterActivation);
			item.AddComponent(CId.Activatable);
			AddScoreColor(Hex4Color.PURPLE);
			var shootingComp = item.AddComponent<ShootingDirection>(CId.ShootingDirection);
			shootingComp.direction = 0;
			RunIdleAnimation();
			AddLayer("tribullet_color_yellow", LayerId.Items, 0, null, true);
			AddSerialization("types", "Z");
			AddItemView("Prefabs/Game/Items/ColorBulletBombPrefab");
		}
		/// <summary>
		/// Same as InitColorTribullet with the caller's sprite.
		/// </summary>
		public void InitColorTribulletWithSprite(Entity item, int index, ColorId colorId, string spriteId)
		{
			_item = item;
			_index = index;
			Reset();
			AddItemType(ItemTypeId.BulletBomb);
			AddBoardPosition(LayerId.Items);
			AddScreenPosition();
			AddHitpoints(1);
			AddScoreValue(settings.scoreBomb + settings.scoreBullet, settings.scoreUltraModifier);
			item.AddComponent(CId.Dissolvable);
			item.AddComponent(CId.Swappable);
			item.AddComponent(CId.Movable);
			item.AddComponent(CId.Climbable);
			item.AddComponent(CId.Eatable);
			item.AddComponent(CId.UntargetableByCompanion);
			item.AddComponent(CId.PreventSuperGemCreation);
			item.AddComponent(CId.CanExploding);
			item.AddComponent(CId.NoChangeColor);
			item.AddComponent(CId.BombShooting);
			var itemColor = item.AddComponent<ItemColor>(CId.ItemColor);
			itemColor.id = colorId;
			item.AddComponent(CId.ActivateOnceOnHit);
			item.AddComponent(CId.ToActivateOnceOnHit);
			item.AddComponent(CId.DissolveAfterActivation);
			item.AddComponent(CId.Activatable);
			AddScoreColor(Hex4Color.PURPLE);
			var shootingComp = item.AddComponent<ShootingDirection>(CId.ShootingDirection);
			shootingComp.direction = 0;
			RunIdleAnimation();
			AddLayer(spriteId, LayerId.Items, 0, null, true);
			AddSerialization("types", "Z");
			AddItemView("Prefabs/Game/Items/ColorBulletBombPrefab");
		}
		#endregion

		#region - Rainbow
		/// <summary>
		/// Uncolored rainbow: auto-merging, always swappable, ColorSolving, rainbow_droid layer,
		/// code r.
		/// </summary>
		public void InitRainbow(Entity item, int index)
		{
			_item = item;
			_index = index;
			Reset();

			AddItemType(ItemTypeId.Rainbow);
			AddBoardPosition(LayerId.Items);
			AddScreenPosition();
			AddHitpoints(1);
			AddScoreValue(settings.scoreRainbow);
			item.AddComponent(CId.Dissolvable);
			item.AddComponent(CId.Swappable);
			item.AddComponent(CId.AlwaysSwappable);
			item.AddComponent(CId.AutoMerging);
			item.AddComponent(CId.Movable);
			item.AddComponent(CId.Activatable);
			item.AddComponent(CId.ColorSolving);
			item.AddComponent(CId.Climbable);
			item.AddComponent(CId.Eatable);
			item.AddComponent(CId.UntargetableByCompanion);
			item.AddComponent(CId.ActivateOnceOnHit);
			item.AddComponent(CId.ToActivateOnceOnHit);
			item.AddComponent(CId.DissolveAfterActivation);
			AddScoreColor(Hex4Color.PURPLE);
			RunIdleAnimation();
			AddLayer("rainbow_droid", LayerId.Items);
			AddSerialization("types", "r");
			AddItemView("Prefabs/Game/Items/RainbowPrefab");
		}
		#endregion

		#region - SkillBomb
		/// <summary>
		/// Skill bomb: InitBomb with a fixed explosion amount of 2 in place of
		/// settings.bombExplosions.
		/// </summary>
		public void InitSkillBomb(Entity item, int index)
		{
			_item = item;
			_index = index;
			Reset();
			AddItemType(ItemTypeId.Bomb);
			AddBoardPosition(LayerId.Items);
			AddScreenPosition();
			AddHitpoints(1);
			AddScoreValue(settings.scoreBomb);
			item.AddComponent(CId.Dissolvable);
			item.AddComponent(CId.Swappable);
			item.AddComponent(CId.AlwaysSwappable);
			item.AddComponent(CId.AutoMerging);
			item.AddComponent(CId.Movable);
			item.AddComponent(CId.Climbable);
			item.AddComponent(CId.Eatable);
			item.AddComponent(CId.UntargetableByCompanion);
			item.AddComponent(CId.CanExploding);
			item.AddComponent(CId.ActivateOnceOnHit);
			item.AddComponent(CId.ToActivateOnceOnHit);
			item.AddComponent(CId.DissolveAfterActivation);
			var exploding = item.AddComponent<Exploding>(CId.Exploding);
			exploding.radius = 1;
			exploding.amount = 2;
			exploding.destroyAllLayers = settings.bombDestroysAllLayers;
			item.AddComponent(CId.Activatable);
			AddScoreColor(Hex4Color.PURPLE);
			RunIdleAnimation();
			AddLayer("purple_droid", LayerId.Items);
			AddSerialization("types", "b");
			AddItemView("Prefabs/Game/Items/BombPrefab");
		}

		/// <summary>
		/// Same as InitSkillBomb with a fixed explosion amount of 1.
		/// </summary>
		public void InitSkillBombOne(Entity item, int index)
		{
			_item = item;
			_index = index;
			Reset();
			AddItemType(ItemTypeId.Bomb);
			AddBoardPosition(LayerId.Items);
			AddScreenPosition();
			AddHitpoints(1);
			AddScoreValue(settings.scoreBomb);
			item.AddComponent(CId.Dissolvable);
			item.AddComponent(CId.Swappable);
			item.AddComponent(CId.AlwaysSwappable);
			item.AddComponent(CId.AutoMerging);
			item.AddComponent(CId.Movable);
			item.AddComponent(CId.Climbable);
			item.AddComponent(CId.Eatable);
			item.AddComponent(CId.UntargetableByCompanion);
			item.AddComponent(CId.CanExploding);
			item.AddComponent(CId.ActivateOnceOnHit);
			item.AddComponent(CId.ToActivateOnceOnHit);
			item.AddComponent(CId.DissolveAfterActivation);
			var exploding = item.AddComponent<Exploding>(CId.Exploding);
			exploding.radius = 1;
			exploding.amount = 1;
			exploding.destroyAllLayers = settings.bombDestroysAllLayers;
			item.AddComponent(CId.Activatable);
			AddScoreColor(Hex4Color.PURPLE);
			RunIdleAnimation();
			AddLayer("purple_droid", LayerId.Items);
			AddSerialization("types", "b");
			AddItemView("Prefabs/Game/Items/BombPrefab");
		}

		/// <summary>
		/// Skill cross line. It has the BulletStar type and code S like InitBulletStar, but
		/// CrossShooting in place of StarShooting.
		/// </summary>
		public void InitSkillCrossLine(Entity item, int index)
		{
			_item = item;
			_index = index;
			Reset();
			AddItemType(ItemTypeId.BulletStar);
			AddBoardPosition(LayerId.Items);
			AddScreenPosition();
			AddHitpoints(1);
			AddScoreValue(settings.scoreBomb * 2, settings.scoreUltraModifier);
			item.AddComponent(CId.Dissolvable);
			item.AddComponent(CId.Swappable);
			item.AddComponent(CId.AlwaysSwappable);
			item.AddComponent(CId.Movable);
			item.AddComponent(CId.Activatable);
			item.AddComponent(CId.CrossShooting);
			item.AddComponent(CId.Climbable);
			item.AddComponent(CId.Eatable);
			item.AddComponent(CId.UntargetableByCompanion);
			item.AddComponent(CId.CanExploding);
			item.AddComponent(CId.ActivateOnceOnHit);
			item.AddComponent(CId.ToActivateOnceOnHit);
			item.AddComponent(CId.DissolveAfterActivation);
			AddScoreColor(Hex4Color.PURPLE);
			RunIdleAnimation();
			AddLayer("purple_droid", LayerId.Items);
			AddSerialization("types", "S");
			AddItemView("Prefabs/Game/Items/BulletStarPrefab");
		}

		/// <summary>
		/// Skill double bomb with radius 2 and amount 2. InitSkillDoubleBomb below uses amount 1,
		/// and InitDoubleBomb uses settings.bombExplosions.
		/// </summary>
		public void InitSkillDDBomb(Entity item, int index)
		{
			_item = item;
			_index = index;
			Reset();
			AddItemType(ItemTypeId.DoubleBomb);
			AddBoardPosition(LayerId.Items);
			AddScreenPosition();
			AddHitpoints(1);
			AddScoreValue(settings.scoreBomb * 2, settings.scoreUltraModifier);
			item.AddComponent(CId.Dissolvable);
			item.AddComponent(CId.Swappable);
			item.AddComponent(CId.AlwaysSwappable);
			item.AddComponent(CId.Movable);
			var exploading = item.AddComponent<Exploding>(CId.Exploding);
			exploading.radius = 2;
			exploading.amount = 2;
			exploading.destroyAllLayers = settings.bombDestroysAllLayers;
			item.AddComponent(CId.Activatable);
			item.AddComponent(CId.Climbable);
			item.AddComponent(CId.Eatable);
			item.AddComponent(CId.UntargetableByCompanion);
			item.AddComponent(CId.CanExploding);
			item.AddComponent(CId.ActivateOnceOnHit);
			item.AddComponent(CId.ToActivateOnceOnHit);
			item.AddComponent(CId.DissolveAfterActivation);
			AddScoreColor(Hex4Color.PURPLE);
			RunIdleAnimation();
			AddLayer("purple_droid", LayerId.Items);
			AddSerialization("types", "B");
			AddItemView("Prefabs/Game/Items/DoubleBombPrefab");
		}

		/// <summary>
		/// Double bomb with radius 2 and a fixed explosion amount of 1, code B.
		/// </summary>
		public void InitSkillDoubleBomb(Entity item, int index)
		{
			_item = item;
			_index = index;

			Reset();
			AddItemType(ItemTypeId.DoubleBomb);
			AddBoardPosition(LayerId.Items);
			AddScreenPosition();
			AddHitpoints(1);
			AddScoreValue(settings.scoreBomb * 2, settings.scoreUltraModifier);
			item.AddComponent(CId.Dissolvable);
			item.AddComponent(CId.Swappable);
			item.AddComponent(CId.AlwaysSwappable);
			item.AddComponent(CId.Movable);
			var exploading = item.AddComponent<Exploding>(CId.Exploding);
			exploading.radius = 2;
			exploading.amount = 1;
			exploading.destroyAllLayers = settings.bombDestroysAllLayers;
			item.AddComponent(CId.Activatable);
			item.AddComponent(CId.Climbable);
			item.AddComponent(CId.Eatable);
			item.AddComponent(CId.UntargetableByCompanion);
			item.AddComponent(CId.CanExploding);
			item.AddComponent(CId.ActivateOnceOnHit);
			item.AddComponent(CId.ToActivateOnceOnHit);
			item.AddComponent(CId.DissolveAfterActivation);
			AddScoreColor(Hex4Color.PURPLE);
			RunIdleAnimation();
			AddLayer("purple_droid", LayerId.Items);
			AddSerialization("types", "B");
			AddItemView("Prefabs/Game/Items/DoubleBombPrefab");
		}
		#endregion

		#region - TreasureBox
		/// <summary>
		/// Treasure box cell that carries the blood count from settings.treasureBlood and
		/// TreasureBoxPivot. InitTreasureBoxPart builds cells without them.
		/// </summary>
		public void InitTreasureBox(Entity item, int index)
		{
			_item = item;
			_index = index;
			Reset();
			AddItemType(ItemTypeId.TreasureBox);
			AddBoardPosition(LayerId.Items);
			AddScreenPosition();
			var blood = item.AddComponent<TreasureBlood>(CId.TreasureBox);
			blood.count = settings.treasureBlood;
			item.AddComponent(CId.TreasureBoxPivot);
			item.AddComponent(CId.Blocking);
			item.AddComponent(CId.HittableTreasureBox);
			item.AddComponent(CId.SwapBlocking);
			item.AddComponent(CId.HittableByNeighbor);
			item.AddComponent(CId.UntargetableByCompanion);
			AddSerialization("types", "￥");
			AddItemView("Prefabs/Game/Items/TreasureBoxPrefab");
		}

		/// <summary>
		/// Treasure drop. A boxID of 0 means the box letter is read from the Items hitpoints cell,
		/// so a gives 0 and b gives 1. Any other value is used as given. The item type picks sprite
		/// and code through the two tables below.
		/// </summary>
		public void InitTreasureBoxDroppingItem(Entity item, int index, int boxID = 0,
			ItemTypeId itemTypeId = ItemTypeId.TreasureBoxDrop1)
		{
			_item = item;
			_index = index;

			Reset();
			AddItemType(itemTypeId);
			AddBoardPosition(LayerId.Items);
			AddScreenPosition();
			AddScoreValue(settings.scoreObjectiveLayer);
			item.AddComponent(CId.Swappable);
			item.AddComponent(CId.Movable);
			item.AddComponent(CId.Droppable);
			item.AddComponent(CId.Dissolvable);
			item.AddComponent(CId.Slipping);
			item.AddComponent(CId.Climbable);
			item.AddComponent(CId.UntargetableByCompanion);
			item.AddComponent(CId.NoConverted);

			var treasureBoxType = item.AddComponent<TreasureBox>(CId.TreasrureBoxID);
			if (boxID == 0)
			{
				var result = GetStringFromLevel(LayerId.Items, "hitpoints", _index);
				char c = Char.Parse("a");
				char o = Char.Parse(result);
				treasureBoxType.boxID = o - c;
			}
			else
			{
				treasureBoxType.boxID = boxID;
			}

			AddLayer(GetTreasureBoxSprite(itemTypeId), LayerId.Items);
			AddSerialization("types", GetTreasureBoxSerialization(itemTypeId));
			AddItemView("Prefabs/Game/Items/DroppingItemPrefab");
			AddSound(CId.PlaySoundAtDroppableExit, AudioId.CollectFish);
		}
		/// <summary>
		/// TreasureBoxDrop1 to 3 map to treasure_box_1 to 3; any other type uses treasure_box_1.
		/// </summary>
		private string GetTreasureBoxSprite(ItemTypeId id)
		{
			switch (id)
			{
				case ItemTypeId.TreasureBoxDrop1: return "treasure_box_1";
				case ItemTypeId.TreasureBoxDrop2: return "treasure_box_2";
				case ItemTypeId.TreasureBoxDrop3: return "treasure_box_3";
				default: return "treasure_box_1";
			}
		}
		/// <summary>
		/// t, p and q for drops 1 to 3; any other type uses t.
		/// </summary>
		private string GetTreasureBoxSerialization(ItemTypeId id)
		{
			switch (id)
			{
				case ItemTypeId.TreasureBoxDrop1: return "t";
				case ItemTypeId.TreasureBoxDrop2: return "p";
				case ItemTypeId.TreasureBoxDrop3: return "q";
				default: return "t";
			}
		}

		#endregion

		#region - TreasureBoxPart
		/// <summary>
		/// Treasure box cell without blood or pivot, code E and the part prefab. It shares the
		/// TreasureBox item type.
		/// </summary>
		public void InitTreasureBoxPart(Entity item, int index)
		{
			_item = item;
			_index = index;

			Reset();
			AddItemType(ItemTypeId.TreasureBox);
			AddBoardPosition(LayerId.Items);
			AddScreenPosition();
			AddSerialization("types", "E");
			item.AddComponent(CId.Blocking);
			item.AddComponent(CId.HittableTreasureBox);
			item.AddComponent(CId.SwapBlocking);
			item.AddComponent(CId.HittableByNeighbor);
			item.AddComponent(CId.UntargetableByCompanion);
			AddItemView("Prefabs/Game/Items/TreasureBoxPartPrefab");
		}
		#endregion
		#endregion

		#region Tutorial Item

		#region tutorial blocker
		/// <summary>
		/// Tutorial blocker: blocks input on the Tutorial layer and has no view.
		/// </summary>
		public void InitTutorialBlocker(Entity item, int index)
		{
			_item = item;
			_index = index;

			Reset();
			AddItemType(ItemTypeId.TutorialBlocker);
			AddBoardPosition(LayerId.Tutorial);
			AddScreenPosition();
			item.AddComponent(CId.InputBlocking);
		}
		#endregion

		#region tutorial cover
		/// <summary>
		/// Tutorial cover: blocks input and is shown with Opacity alpha 0.7 and tweenTime 0.5.
		/// UpdateOpacity is ensured so the opacity is applied.
		/// </summary>
		public void InitTutorialCover(Entity item, int index)
		{
			_item = item;
			_index = index;

			Reset();

			AddItemType(ItemTypeId.TutorialCover);
			AddBoardPosition(LayerId.Tutorial);
			AddScreenPosition();
			item.AddComponent(CId.InputBlocking);
			AddItemView("Prefabs/Game/Items/TutorialCoverPrefab");
			Opacity opa = item.AddComponent<Opacity>(CId.Opacity);
			opa.alpha = 0.7f;
			opa.tweenTime = .5f;
			item.EnsureComponent(CId.UpdateOpacity);
		}
		#endregion
		#endregion

		#endregion

		#region Rainbow in BombShoot
		/// <summary>
		/// Bullet bomb. The score is scoreBomb + scoreBullet scaled by scoreUltraModifier. It has
		/// BombShooting, always swaps, and uses code Z.
		/// </summary>
		public void InitBulletBomb(Entity item, int index)
		{
			_item = item;
			_index = index;

			Reset();
			AddItemType(ItemTypeId.BulletBomb);
			AddBoardPosition(LayerId.Items);
			AddScreenPosition();
			AddHitpoints(1);
			AddScoreValue(settings.scoreBomb + settings.scoreBullet, settings.scoreUltraModifier);
			item.AddComponent(CId.Dissolvable);
			item.AddComponent(CId.Swappable);
			item.AddComponent(CId.AlwaysSwappable);
			item.AddComponent(CId.Movable);
			item.AddComponent(CId.Activatable);
			item.AddComponent(CId.BombShooting);
			item.AddComponent(CId.Climbable);
			item.AddComponent(CId.Eatable);
			item.AddComponent(CId.UntargetableByCompanion);
			item.AddComponent(CId.CanExploding);
			item.AddComponent(CId.ActivateOnceOnHit);
			item.AddComponent(CId.ToActivateOnceOnHit);
			item.AddComponent(CId.DissolveAfterActivation);
			AddScoreColor(Hex4Color.PURPLE);
			RunIdleAnimation();
			AddLayer("purple_droid", LayerId.Items);
			AddSerialization("types", "Z");
			AddItemView("Prefabs/Game/Items/BulletBombPrefab");
		}

		/// <summary>
		/// Bullet star. The score is scoreBomb * 2 scaled by scoreUltraModifier. It has
		/// StarShooting and code S.
		/// </summary>
		public void InitBulletStar(Entity item, int index)
		{
			_item = item;
			_index = index;

			Reset();
			AddItemType(ItemTypeId.BulletStar);
			AddBoardPosition(LayerId.Items);
			AddScreenPosition();
			AddHitpoints(1);
			AddScoreValue(settings.scoreBomb * 2, settings.scoreUltraModifier);
			item.AddComponent(CId.Dissolvable);
			item.AddComponent(CId.Swappable);
			item.AddComponent(CId.AlwaysSwappable);
			item.AddComponent(CId.Movable);
			item.AddComponent(CId.Activatable);
			item.AddComponent(CId.StarShooting);
			item.AddComponent(CId.Climbable);
			item.AddComponent(CId.Eatable);
			item.AddComponent(CId.UntargetableByCompanion);
			item.AddComponent(CId.CanExploding);
			item.AddComponent(CId.ActivateOnceOnHit);
			item.AddComponent(CId.ToActivateOnceOnHit);
			item.AddComponent(CId.DissolveAfterActivation);
			AddScoreColor(Hex4Color.PURPLE);
			RunIdleAnimation();
			AddLayer("purple_droid", LayerId.Items);
			AddSerialization("types", "S");
			AddItemView("Prefabs/Game/Items/BulletStarPrefab");
		}

		/// <summary>
		/// Double bomb with radius 2 and an explosion amount from settings.bombExplosions, code B.
		/// </summary>
		public void InitDoubleBomb(Entity item, int index)
		{
			_item = item;
			_index = index;
			Reset();
			AddItemType(ItemTypeId.DoubleBomb);
			AddBoardPosition(LayerId.Items);
			AddScreenPosition();
			AddHitpoints(1);
			AddScoreValue(settings.scoreBomb * 2, settings.scoreUltraModifier);

			item.AddComponent(CId.Dissolvable);
			item.AddComponent(CId.Swappable);
			item.AddComponent(CId.AlwaysSwappable);
			item.AddComponent(CId.Movable);
			var exploding = item.AddComponent<Exploding>(CId.Exploding);
			exploding.radius = 2;
			exploding.amount = settings.bombExplosions;
			exploding.destroyAllLayers = settings.bombDestroysAllLayers;
			item.AddComponent(CId.Activatable);
			item.AddComponent(CId.Climbable);
			item.AddComponent(CId.Eatable);
			item.AddComponent(CId.UntargetableByCompanion);
			item.AddComponent(CId.CanExploding);
			item.AddComponent(CId.ActivateOnceOnHit);
			item.AddComponent(CId.ToActivateOnceOnHit);
			item.AddComponent(CId.DissolveAfterActivation);
			AddScoreColor(Hex4Color.PURPLE);
			RunIdleAnimation();
			AddLayer("purple_droid", LayerId.Items);
			AddSerialization("types", "B");
			AddItemView("Prefabs/Game/Items/DoubleBombPrefab");
		}

		/// <summary>
		/// Double rainbow with ColorSweeping. The score is scoreRainbow * 2 scaled by
		/// scoreUltraModifier, and the code is R.
		/// </summary>
		public void InitDoubleRainbow(Entity item, int index)
		{
			_item = item;
			_index = index;
			Reset();
			AddItemType(ItemTypeId.DoubleRainbow);
			AddBoardPosition(LayerId.Items);
			AddScreenPosition();
			AddHitpoints(1);
			AddScoreValue(settings.scoreRainbow * 2, settings.scoreUltraModifier);
			item.AddComponent(CId.Dissolvable);
			item.AddComponent(CId.Swappable);
			item.AddComponent(CId.AlwaysSwappable);
			item.AddComponent(CId.Movable);
			item.AddComponent(CId.Activatable);
			item.AddComponent(CId.ColorSweeping);
			item.AddComponent(CId.Climbable);
			item.AddComponent(CId.Eatable);
			item.AddComponent(CId.UntargetableByCompanion);
			item.AddComponent(CId.CanExploding);
			item.AddComponent(CId.ActivateOnceOnHit);
			item.AddComponent(CId.ToActivateOnceOnHit);
			item.AddComponent(CId.DissolveAfterActivation);
			AddScoreColor(Hex4Color.PURPLE);
			RunIdleAnimation();
			AddLayer("rainbow_droid", LayerId.Items);
			AddSerialization("types", "R");
			AddItemView("Prefabs/Game/Items/DoubleRainbowPrefab");
		}

		/// <summary>
		/// Rain bomb with ColorExploding. The score is scoreBomb + scoreRainbow scaled by
		/// scoreUltraModifier, and the code is Y.
		/// </summary>
		public void InitRainBomb(Entity item, int index)
		{
			_item = item;
			_index = index;
			Reset();
			AddItemType(ItemTypeId.RainBomb);
			AddBoardPosition(LayerId.Items);
			AddScreenPosition();
			AddHitpoints(1);
			AddScoreValue(settings.scoreBomb + settings.scoreRainbow, settings.scoreUltraModifier);
			item.AddComponent(CId.Dissolvable);
			item.AddComponent(CId.Swappable);
			item.AddComponent(CId.AlwaysSwappable);
			item.AddComponent(CId.Movable);
			item.AddComponent(CId.Activatable);
			item.AddComponent(CId.ColorExploding);
			item.AddComponent(CId.Climbable);
			item.AddComponent(CId.Eatable);
			item.AddComponent(CId.UntargetableByCompanion);
			item.AddComponent(CId.CanExploding);
			item.AddComponent(CId.ActivateOnceOnHit);
			item.AddComponent(CId.ToActivateOnceOnHit);
			item.AddComponent(CId.DissolveAfterActivation);
			AddScoreColor(Hex4Color.PURPLE);
			RunIdleAnimation();
			AddLayer("rainbow_droid", LayerId.Items);
			AddSerialization("types", "Y");
			AddItemView("Prefabs/Game/Items/RainbowBombPrefab");
		}

		/// <summary>
		/// Rain bullet with ColorShooting. The score is scoreRainbow + scoreBullet scaled by
		/// scoreUltraModifier, and the code is X.
		/// </summary>
		public void InitRainBullet(Entity item, int index)
		{
			_item = item;
			_index = index;

			Reset();
			AddItemType(ItemTypeId.RainBullet);
			AddBoardPosition(LayerId.Items);
			AddScreenPosition();
			AddHitpoints(1);
			AddScoreValue(settings.scoreRainbow + settings.scoreBullet, settings.scoreUltraModifier);
			item.AddComponent(CId.Dissolvable);
			item.AddComponent(CId.Swappable);
			item.AddComponent(CId.AlwaysSwappable);
			item.AddComponent(CId.Movable);
			item.AddComponent(CId.Activatable);
			item.AddComponent(CId.ColorShooting);
			item.AddComponent(CId.Climbable);
			item.AddComponent(CId.Eatable);
			item.AddComponent(CId.UntargetableByCompanion);
			item.AddComponent(CId.CanExploding);
			item.AddComponent(CId.ActivateOnceOnHit);
			item.AddComponent(CId.ToActivateOnceOnHit);
			item.AddComponent(CId.DissolveAfterActivation);
			AddScoreColor(Hex4Color.PURPLE);
			RunIdleAnimation();
			AddLayer("rainbow_droid", LayerId.Items);
			AddSerialization("types", "X");
			AddItemView("Prefabs/Game/Items/RainbowBulletPrefab");
		}
		#endregion

		#region wheel
		/// <summary>
		/// Wheel with a color count that defaults to 6. When initFromLevelData is true the count
		/// comes from the Items hitpoints cell, and unparsable text gives 0. Wheel.Init receives
		/// the count, and a SetColorCount event sends it to the view under color_count.
		/// </summary>
		public void InitWheel(Entity item, int index, bool initFromLevelData = false, int colorCount = 6)
		{
			_item = item;
			_index = index;

			AddItemType(ItemTypeId.Wheel);
			AddBoardPosition(LayerId.Items);
			AddScreenPosition();
			item.AddComponent(CId.Blocking);
			item.AddComponent(CId.HittableByNeighbor);
			item.AddComponent(CId.Dissolvable);
			item.AddComponent(CId.LayerScoring);
			item.AddComponent(CId.HitStopping);
			item.AddComponent(CId.UntargetableByCompanion);
			item.AddComponent<Score_Scale>(CId.Score_Scale);
			item.AddComponent(CId.DestroyStoppingLowerLayer);
			if (initFromLevelData)
			{
				// This lookup uses the index parameter rather than _index; both hold the same
				// value here.
				colorCount = GetIntFromLevel(LayerId.Items, "hitpoints", index);
			}
			var wheel = item.AddComponent<Wheel>(CId.Wheel);
			wheel.Init(colorCount);
			ItemEvents itemEvents = item.EnsureComponent<ItemEvents>(CId.ItemEvents);
			ItemEvents.Event newEvent = new ItemEvents.Event
			{
				id = ItemEventId.SetColorCount
			};
			newEvent.options ["color_count"] = colorCount;
			itemEvents.events.Add(newEvent);
			AddSerialization("types", "w");
			AddItemView("Prefabs/Game/Items/WheelPrefab");
		}
		#endregion
	}
}
