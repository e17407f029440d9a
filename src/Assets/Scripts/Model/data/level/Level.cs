/*
 * Holds one level's settings and its board layers, reads them from a level JSON entry and writes
 * them back in the same shape. The settings are properties that the constructor fills from
 * LevelDefault; the layers live in _layers, a map from layer id to matrix name to LevelMatrix.
 * Update resets every setting and rebuilds _layers from the layer ids LevelDefault.Layers knows,
 * then FillDefaultLayers adds each missing default matrix at the board's size, which BoardMatrix
 * takes from the fields' types matrix. Serialize writes the reverse, and Clone passes the level
 * through Serialize, JSON text and Update.
 */
using System;
using System.Collections.Generic;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	/// <summary>
	/// A level as the level JSON (normal_level_*, event_level_*, mini_level_* ...) holds it: its settings under
	/// their names, "n" its position (levelNum - 1), and the layers "fields", "items", "covers", each a set of
	/// matrices (types, hitpoints, options, colors, connections) written as rows of chars.
	/// Item, companion and skill types are written by name, colors as "Color" + their code (Colors).
	/// A setting the JSON lacks takes LevelDefault's value, a layer matrix it lacks LevelDefault's fill.
	/// </summary>
	public class Level : ILevel
	{
		/// <summary>
		/// The keys that Update reads and Serialize writes; renaming one leaves the values already
		/// stored under the old key unread.
		/// </summary>
		public const string ID = "id";
		public const string NAME = "name";
		public const string MAX_MOVES = "maxMoves";
		public const string ENERGY = "energy";
		public const string STAR_THRESHOLDS = "starThresholds";
		public const string TYPE_WINNING_CONDITIONS = "typeWinningConditions";
		public const string COLOR_WINNING_CONDITIONS = "colorWinningConditions";
		public const string COLORS = "colors";
		public const string AMOUNT = "amount";
		public const string SKILL_WINNING_CONDITIONS = "skillWinningConditions";
		public const string MIN_SCORE_WINNING_CONDITION = "minScoreWinningCondition";
		public const string MOVES_OVER = "movesOver";
		public const string COMPANION_TYPE = "companionType";
		public const string COMPANION_REQUIRED_CHARGE = "companionRequiredCharge";
		public const string BOSS_NAME = "bossName";
		public const string SPAWNING_SET_NAME = "spawningSetName";
		public const string COLOR_SPAWN_PERCENTAGES = "colorSpawnPercentages";
		public const string COLOR_SPAWNING_ORDER = "colorSpawningOrder";
		public const string ACS_MIN = "acsMin";
		public const string ACS_MAX = "acsMax";
		public const string SUPER_MERGING_ENABLED = "superMergingEnabled";
		public const string PREVENT_ITEMS = "preventItems";
		public const string ENSURE_ITEMS = "ensureItems";
		public const string ITEM_SPAWN_PERCENTAGES = "itemSpawnPercentages";
		public const string ITEM_SPAWN_MIN = "itemSpawnMin";
		public const string ITEM_SPAWN_MAX = "itemSpawnMax";
		public const string ITEM_TOTAL_SPAWN_MIN = "itemTotalSpawnMin";
		public const string ITEM_TOTAL_SPAWN_MAX = "itemTotalSpawnMax";

		/// <summary>
		/// The layer and matrix whose size is the board's size (BoardMatrix); LevelDefault.Layers
		/// must hold this pair, since the fallbacks index it directly.
		/// </summary>
		public const string LAYER_FIELDS = "fields";
		public const string TYPES = "types";

		/// <summary>The board component that marks an item of each spawn setting's key (RefillGem counts them).</summary>
		public static readonly Dictionary<string, int> ItemType_CID_Map = new Dictionary<string, int>
		{
			{ ItemTypeId.Dirt + "_1", CId.Dirt },
			{ ItemTypeId.Dirt + "_2", CId.Dirt },
			{ ItemTypeId.Dirt + "_3", CId.Dirt },
			{ ItemTypeId.Dirt + "_4", CId.Dirt },
			{ ItemTypeId.Dirt + "_5", CId.Dirt },
			{ ItemTypeId.CannonGem.ToString(), CId.CannonShooting },
			{ ItemTypeId.Question.ToString(), CId.Question },
			{ ItemTypeId.Key + "_0", CId.Key },
			{ ItemTypeId.Key + "_1", CId.Key },
			{ ItemTypeId.Key + "_2", CId.Key },
			{ ItemTypeId.Key + "_3", CId.Key },
			{ ItemTypeId.Key + "_4", CId.Key },
			{ ItemTypeId.Key + "_5", CId.Key },
		};

		private readonly ISettings _settings;
		/// <summary>
		/// Used only by the constructor, for the default spawning set.
		/// </summary>
		private readonly IGameConfig _gameConfig;
		/// <summary>
		/// Maps colors to their codes and back, for every color that Update reads or Serialize
		/// writes.
		/// </summary>
		private readonly IColors _colors;

		// layer -> matrix name -> matrix
		private Dictionary<string, Dictionary<string, LevelMatrix>> _layers = new Dictionary<string, Dictionary<string, LevelMatrix>>();

		/// <summary>A new level: LevelDefault's settings and layers, the game's first spawning set.</summary>
		public Level(ISettings settings, IGameConfig gameConfig, IColors colors)
		{
			_settings = settings;
			_gameConfig = gameConfig;
			_colors = colors;

			id = string.Empty;
			name = string.Empty;
			// The casts need LevelDefault.Values to hold an int, a bool or a string under these
			// keys; a differently typed value throws InvalidCastException.
			maxMoves = (int)LevelDefault.Values[MAX_MOVES];
			energy = (int)LevelDefault.Values[ENERGY];
			superMergingEnabled = (bool)LevelDefault.Values[SUPER_MERGING_ENABLED];
			bossName = (string)LevelDefault.Values[BOSS_NAME];
			acsMin = (int)LevelDefault.Values[ACS_MIN];
			acsMax = (int)LevelDefault.Values[ACS_MAX];
			// levelNum, minScoreWinningCondition, companionRequiredCharge and movesOver keep their
			// zero defaults.
			companionType = CompanionTypeId.None;
			// The first of the game's spawning sets, or the empty string when there is no game
			// config or it has no sets.
			spawningSetName = gameConfig != null && gameConfig.availableSpawningSets.Count > 0
				? gameConfig.availableSpawningSets[0]
				: string.Empty;

			// Every collection starts empty rather than null, so IsObjectiveType, hasBoss and
			// Serialize work on a level that has not been read.
			starThresholds = new List<int>();
			typeWinningConditions = new Dictionary<ItemTypeId, int>();
			colorWinningConditions = new List<ColorWinningCondition>();
			skillWinningConditions = new Dictionary<CompanionTypeId, int>();
			colorSpawnPercentages = new Dictionary<ColorId, int>();
			colorSpawningOrder = new List<ColorId>();
			preventItems = new List<ItemTypeId>();
			ensureItems = new Dictionary<ItemTypeId, int>();
			itemSpawnPercentages = new Dictionary<string, int>();
			itemSpawnMin = new Dictionary<string, int>();
			itemSpawnMax = new Dictionary<string, int>();
			itemTotalSpawnMin = new Dictionary<string, int>();
			itemTotalSpawnMax = new Dictionary<string, int>();

			// _layers is still empty here, so BoardMatrix falls back to LevelDefault's fields
			// matrix and every default matrix takes that size.
			FillDefaultLayers();
		}

		public string id { get; set; }

		public string name { get; set; }

		public int levelNum { get; set; }

		public int maxMoves { get; set; }

		public int energy { get; set; }

		/// <summary>
		/// Can be set to null: GetStarsForScore then gives 0 and Serialize writes an empty list.
		/// </summary>
		public IList<int> starThresholds { get; set; }

		/// <summary>How many star thresholds the score reaches.</summary>
		public int GetStarsForScore(int score)
		{
			// Each threshold is tested on its own, so the order does not matter: with thresholds
			// 3000, 1000 and 2000, a score of 2500 meets 1000 and 2000 and gets 2 stars.
			int stars = 0;
			if (starThresholds != null)
			{
				foreach (int threshold in starThresholds)
				{
					if (score >= threshold)
					{
						stars++;
					}
				}
			}
			return stars;
		}

		/// <summary>
		/// Update puts new collections in place of these, so a reference kept from before an Update
		/// no longer belongs to the level.
		/// </summary>
		public IDictionary<ItemTypeId, int> typeWinningConditions { get; private set; }

		public IList<ColorWinningCondition> colorWinningConditions { get; private set; }

		public IDictionary<CompanionTypeId, int> skillWinningConditions { get; private set; }

		public int minScoreWinningCondition { get; set; }

		public bool movesOver { get; set; }

		public bool IsObjectiveType(ItemTypeId itemType)
		{
			// Only the key counts: an entry whose amount is 0 still makes the type an objective.
			return typeWinningConditions.ContainsKey(itemType);
		}

		public CompanionTypeId companionType { get; set; }

		public int companionRequiredCharge { get; set; }

		public string bossName { get; set; }

		// a boss level: defeating the boss is an objective
		public bool hasBoss
		{
			// Decided by the Boss winning condition alone; bossName is not checked.
			get { return typeWinningConditions.ContainsKey(ItemTypeId.Boss); }
		}

		public string spawningSetName { get; set; }

		public IDictionary<ColorId, int> colorSpawnPercentages { get; private set; }

		public IList<ColorId> colorSpawningOrder { get; private set; }

		public int acsMin { get; set; }

		public int acsMax { get; set; }

		public bool superMergingEnabled { get; set; }

		public IList<ItemTypeId> preventItems { get; private set; }

		public IDictionary<ItemTypeId, int> ensureItems { get; private set; }

		public IDictionary<string, int> itemSpawnPercentages { get; private set; }

		public IDictionary<string, int> itemSpawnMin { get; private set; }

		public IDictionary<string, int> itemSpawnMax { get; private set; }

		public IDictionary<string, int> itemTotalSpawnMin { get; private set; }

		public IDictionary<string, int> itemTotalSpawnMax { get; private set; }

		#region layers

		// the board's size: that of the fields' types
		public int width
		{
			// After the constructor or Update, FillDefaultLayers has made the fields' types
			// matrix, so this is its width.
			get { return BoardMatrix().width; }
		}

		public int height
		{
			get { return BoardMatrix().height; }
		}

		/// <summary>The cell's char, null when the level has no such matrix or cell.</summary>
		public string GetFromLayer(string layerId, string key, int x, int y)
		{
			// The cell's char as a one-char string, or null when the layer, the matrix or the cell
			// is missing.
			LevelMatrix matrix = GetMatrix(layerId, key);
			if (matrix == null || !matrix.Contains(x, y))
			{
				return null;
			}
			return matrix.Get(x, y).ToString();
		}

		/// <summary>
		/// A missing layer or matrix is created first, at the board's current size and filled with
		/// DefaultFill's char. Only value's first char is stored: "12" writes '1'. A null or empty
		/// value, or a cell outside the matrix, leaves the cells as they are, though a new matrix
		/// is still added.
		/// </summary>
		public void SetToLayer(string layerId, string key, int x, int y, string value)
		{
			LevelMatrix matrix = GetMatrix(layerId, key);
			if (matrix == null)
			{
				Dictionary<string, LevelMatrix> layer;
				if (!_layers.TryGetValue(layerId, out layer))
				{
					layer = new Dictionary<string, LevelMatrix>();
					_layers[layerId] = layer;
				}
				matrix = new LevelMatrix(width, height, DefaultFill(layerId, key));
				layer[key] = matrix;
			}
			if (matrix.Contains(x, y) && !string.IsNullOrEmpty(value))
			{
				matrix.Set(x, y, value[0]);
			}
		}

		public LevelMatrix GetMatrix(string layerId, string key)
		{
			Dictionary<string, LevelMatrix> layer;
			LevelMatrix matrix;
			// Null when either the layer id or the matrix name is absent.
			if (_layers.TryGetValue(layerId, out layer) && layer.TryGetValue(key, out matrix))
			{
				return matrix;
			}
			return null;
		}

		private LevelMatrix BoardMatrix()
		{
			// Normally the fields' types matrix.
			LevelMatrix matrix = GetMatrix(LAYER_FIELDS, TYPES);
			if (matrix != null)
			{
				return matrix;
			}
			// Reached only while Update's data lacks the fields' types matrix: the first matrix
			// met in the loaded layers, in dictionary order, sets the size.
			foreach (Dictionary<string, LevelMatrix> layer in _layers.Values)
			{
				foreach (LevelMatrix any in layer.Values)
				{
					return any;
				}
			}
			// With no matrix at all, the default board's size.
			return LevelDefault.Layers[LAYER_FIELDS][TYPES];
		}

		/// <summary>
		/// The fill is the char at (0, 0) of LevelDefault's matrix of the same layer and name; a
		/// name LevelDefault lacks takes the (0, 0) char of the default fields' types matrix.
		/// </summary>
		private static char DefaultFill(string layerId, string key)
		{
			Dictionary<string, LevelMatrix> layer;
			LevelMatrix matrix;
			if (LevelDefault.Layers.TryGetValue(layerId, out layer) && layer.TryGetValue(key, out matrix))
			{
				return matrix.Get(0, 0);
			}
			return LevelDefault.Layers[LAYER_FIELDS][TYPES].Get(0, 0);
		}

		// Each of LevelDefault's matrices that the level lacks, of the level's size.
		private void FillDefaultLayers()
		{
			// The size is read once, before any matrix is added, so every matrix added in this
			// call gets the same width and height.
			int w = width;
			int h = height;
			foreach (KeyValuePair<string, Dictionary<string, LevelMatrix>> defaultLayer in LevelDefault.Layers)
			{
				Dictionary<string, LevelMatrix> layer;
				if (!_layers.TryGetValue(defaultLayer.Key, out layer))
				{
					layer = new Dictionary<string, LevelMatrix>();
					_layers[defaultLayer.Key] = layer;
				}
				foreach (KeyValuePair<string, LevelMatrix> defaultMatrix in defaultLayer.Value)
				{
					// Matrices the level already has are kept as they are, even when their size
					// differs from w by h.
					if (!layer.ContainsKey(defaultMatrix.Key))
					{
						layer[defaultMatrix.Key] = new LevelMatrix(w, h, defaultMatrix.Value.Get(0, 0));
					}
				}
			}
		}

		#endregion

		#region JSON

		/// <summary>Reads the level from its entry in the level JSON.</summary>
		public void Update(JSONNode data)
		{
			// id and name keep their current values when the entry lacks them.
			id = data.GetString(ID, id);
			name = data.GetString(NAME, name);
			// The JSON position is counted from 0 and levelNum from 1: a position of 4 gives level
			// 5. When the key is missing, the default levelNum - 1 plus 1 leaves levelNum
			// unchanged.
			levelNum = data.GetInt(LevelList.POSITION_KEY, levelNum - 1) + 1;
			// Unlike id and name, a missing setting goes back to LevelDefault's value, not to the
			// current one.
			maxMoves = data.GetInt(MAX_MOVES, (int)LevelDefault.Values[MAX_MOVES]);
			energy = data.GetInt(ENERGY, (int)LevelDefault.Values[ENERGY]);
			// Each list and dictionary is a new object; a missing key gives an empty one, so
			// conditions from an earlier Update are dropped.
			starThresholds = ReadList(data, STAR_THRESHOLDS, node => node.AsInt());

			// Type names match without regard to case; an unknown name throws ArgumentException
			// and stops the Update partway.
			typeWinningConditions = ReadDictionary(data, TYPE_WINNING_CONDITIONS, ParseEnum<ItemTypeId>);
			// Each condition is an object holding a list of color names under COLORS and an amount
			// under AMOUNT, which is 0 when missing.
			colorWinningConditions = ReadList(data, COLOR_WINNING_CONDITIONS, node => new ColorWinningCondition
			{
				colors = ReadList(node, COLORS, color => ParseColor(color.AsString())),
				amount = node.GetInt(AMOUNT, 0),
			});
			skillWinningConditions = ReadDictionary(data, SKILL_WINNING_CONDITIONS, ParseEnum<CompanionTypeId>);
			minScoreWinningCondition = data.GetInt(MIN_SCORE_WINNING_CONDITION, 0);
			movesOver = data.GetBoolean(MOVES_OVER, false);

			// A missing companion type reads as None.
			companionType = ParseEnum<CompanionTypeId>(data.GetString(COMPANION_TYPE, CompanionTypeId.None.ToString()));
			companionRequiredCharge = data.GetInt(COMPANION_REQUIRED_CHARGE, 0);
			bossName = data.GetString(BOSS_NAME, (string)LevelDefault.Values[BOSS_NAME]);

			// A missing spawning set gives the empty string, not the game's first set that the
			// constructor picks.
			spawningSetName = data.GetString(SPAWNING_SET_NAME, string.Empty);
			// The keys are color names as Serialize writes them (Colors.COLOR followed by the
			// code), passed to the color map as they are.
			colorSpawnPercentages = ReadDictionary(data, COLOR_SPAWN_PERCENTAGES, ParseColor);
			colorSpawningOrder = ReadList(data, COLOR_SPAWNING_ORDER, node => ParseColor(node.AsString()));
			acsMin = data.GetInt(ACS_MIN, (int)LevelDefault.Values[ACS_MIN]);
			acsMax = data.GetInt(ACS_MAX, (int)LevelDefault.Values[ACS_MAX]);
			superMergingEnabled = data.GetBoolean(SUPER_MERGING_ENABLED, (bool)LevelDefault.Values[SUPER_MERGING_ENABLED]);
			preventItems = ReadList(data, PREVENT_ITEMS, node => ParseEnum<ItemTypeId>(node.AsString()));
			ensureItems = ReadDictionary(data, ENSURE_ITEMS, ParseEnum<ItemTypeId>);
			// Item spawn keys stay raw strings, such as ItemTypeId.Dirt + "_1", the form
			// ItemType_CID_Map uses.
			itemSpawnPercentages = ReadDictionary(data, ITEM_SPAWN_PERCENTAGES, key => key);
			itemSpawnMin = ReadDictionary(data, ITEM_SPAWN_MIN, key => key);
			itemSpawnMax = ReadDictionary(data, ITEM_SPAWN_MAX, key => key);
			itemTotalSpawnMin = ReadDictionary(data, ITEM_TOTAL_SPAWN_MIN, key => key);
			itemTotalSpawnMax = ReadDictionary(data, ITEM_TOTAL_SPAWN_MAX, key => key);

			// The layers are rebuilt from scratch. Only the layer ids that LevelDefault.Layers
			// knows are read; any other object in the entry is ignored.
			_layers = new Dictionary<string, Dictionary<string, LevelMatrix>>();
			foreach (string layerId in LevelDefault.Layers.Keys)
			{
				JSONObject layerData = data.GetNode(layerId, null) as JSONObject;
				// A layer that is missing, or not a JSON object, is skipped here and gets its
				// defaults from FillDefaultLayers below.
				if (layerData == null)
				{
					continue;
				}
				Dictionary<string, LevelMatrix> layer = new Dictionary<string, LevelMatrix>();
				// Every matrix name in the layer is read, including names LevelDefault lacks; each
				// is a list of row strings, with DefaultFill's char as the fill.
				foreach (string key in layerData.Keys)
				{
					List<string> rows = ReadList(layerData, key, node => node.AsString());
					layer[key] = new LevelMatrix(rows, DefaultFill(layerId, key));
				}
				_layers[layerId] = layer;
			}
			// Adds the default matrices the entry lacked, at the size of the loaded board.
			FillDefaultLayers();
		}

		/// <summary>The level's entry for the level JSON, as Update reads it.</summary>
		public IDictionary<string, object> Serialize()
		{
			// Writes every setting and every matrix, including those FillDefaultLayers added, so
			// Update gets the same level back.
			Dictionary<string, object> data = new Dictionary<string, object>();
			data[ID] = id;
			data[NAME] = name;
			// Back to the position counted from 0: level 5 is written as 4.
			data[LevelList.POSITION_KEY] = levelNum - 1;
			data[MAX_MOVES] = maxMoves;
			data[ENERGY] = energy;
			// A copy of the thresholds, so later changes to the level don't reach the written
			// data; null is written as an empty list.
			data[STAR_THRESHOLDS] = new List<int>(starThresholds ?? new List<int>());

			// Enum keys are written by name, which Update's ParseEnum reads back.
			data[TYPE_WINNING_CONDITIONS] = WriteDictionary(typeWinningConditions, type => type.ToString());
			List<object> colorConditions = new List<object>();
			foreach (ColorWinningCondition condition in colorWinningConditions)
			{
				Dictionary<string, object> conditionData = new Dictionary<string, object>();
				conditionData[COLORS] = WriteColors(condition.colors);
				conditionData[AMOUNT] = condition.amount;
				colorConditions.Add(conditionData);
			}
			data[COLOR_WINNING_CONDITIONS] = colorConditions;
			data[SKILL_WINNING_CONDITIONS] = WriteDictionary(skillWinningConditions, type => type.ToString());
			data[MIN_SCORE_WINNING_CONDITION] = minScoreWinningCondition;
			data[MOVES_OVER] = movesOver;

			data[COMPANION_TYPE] = companionType.ToString();
			data[COMPANION_REQUIRED_CHARGE] = companionRequiredCharge;
			data[BOSS_NAME] = bossName;

			data[SPAWNING_SET_NAME] = spawningSetName;
			data[COLOR_SPAWN_PERCENTAGES] = WriteDictionary(colorSpawnPercentages, ColorName);
			data[COLOR_SPAWNING_ORDER] = WriteColors(colorSpawningOrder);
			data[ACS_MIN] = acsMin;
			data[ACS_MAX] = acsMax;
			data[SUPER_MERGING_ENABLED] = superMergingEnabled;
			List<string> prevent = new List<string>();
			foreach (ItemTypeId type in preventItems)
			{
				prevent.Add(type.ToString());
			}
			data[PREVENT_ITEMS] = prevent;
			data[ENSURE_ITEMS] = WriteDictionary(ensureItems, type => type.ToString());
			data[ITEM_SPAWN_PERCENTAGES] = WriteDictionary(itemSpawnPercentages, key => key);
			data[ITEM_SPAWN_MIN] = WriteDictionary(itemSpawnMin, key => key);
			data[ITEM_SPAWN_MAX] = WriteDictionary(itemSpawnMax, key => key);
			data[ITEM_TOTAL_SPAWN_MIN] = WriteDictionary(itemTotalSpawnMin, key => key);
			data[ITEM_TOTAL_SPAWN_MAX] = WriteDictionary(itemTotalSpawnMax, key => key);

			// Each layer is written as an object that maps matrix names to row strings, the shape
			// Update reads.
			foreach (KeyValuePair<string, Dictionary<string, LevelMatrix>> layer in _layers)
			{
				Dictionary<string, object> layerData = new Dictionary<string, object>();
				foreach (KeyValuePair<string, LevelMatrix> matrix in layer.Value)
				{
					layerData[matrix.Key] = matrix.Value.GetRows();
				}
				data[layer.Key] = layerData;
			}
			return data;
		}

		/// <summary>
		/// The round trip through JSON text gives the clone its own collections and matrices; only
		/// the settings, game config and color map objects are shared.
		/// </summary>
		public ILevel Clone()
		{
			Level clone = new Level(_settings, _gameConfig, _colors);
			clone.Update(JSON.Deserialize(JSON.Serialize(Serialize())));
			return clone;
		}

		private ColorId ParseColor(string code)
		{
			// Update passes the whole written name to the color map, with Serialize's Colors.COLOR
			// prefix included.
			return _colors.GetColorId(code);
		}

		private string ColorName(ColorId color)
		{
			return Colors.COLOR + _colors.GetColorCode(color);
		}

		/// <summary>
		/// A null color list is written as an empty one.
		/// </summary>
		private List<string> WriteColors(IEnumerable<ColorId> colors)
		{
			List<string> names = new List<string>();
			if (colors != null)
			{
				foreach (ColorId color in colors)
				{
					names.Add(ColorName(color));
				}
			}
			return names;
		}

		/// <summary>
		/// Matches names without regard to case; an unknown or empty name throws ArgumentException,
		/// and a null one ArgumentNullException.
		/// </summary>
		private static T ParseEnum<T>(string name) where T : struct
		{
			return (T)Enum.Parse(typeof(T), name, true);
		}

		/// <summary>
		/// A missing key (GetCollection's default of null) gives an empty list rather than null.
		/// </summary>
		private static List<T> ReadList<T>(JSONNode data, string key, Func<JSONNode, T> read)
		{
			List<T> list = new List<T>();
			JSONArray array = data.GetCollection(key, null);
			if (array != null)
			{
				foreach (JSONNode node in array)
				{
					list.Add(read(node));
				}
			}
			return list;
		}

		/// <summary>
		/// A key that is missing or not a JSON object gives an empty dictionary. Keys that read to
		/// the same value overwrite each other: "dirt" and "Dirt" both parse to ItemTypeId.Dirt,
		/// and the later one wins.
		/// </summary>
		private static Dictionary<TKey, int> ReadDictionary<TKey>(JSONNode data, string key, Func<string, TKey> readKey)
		{
			Dictionary<TKey, int> dictionary = new Dictionary<TKey, int>();
			JSONObject obj = data.GetNode(key, null) as JSONObject;
			if (obj != null)
			{
				foreach (string entry in obj.Keys)
				{
					dictionary[readKey(entry)] = obj.GetInt(entry);
				}
			}
			return dictionary;
		}

		/// <summary>
		/// Builds a new dictionary with the keys turned into strings and the values unchanged.
		/// </summary>
		private static Dictionary<string, int> WriteDictionary<TKey>(IDictionary<TKey, int> dictionary, Func<TKey, string> writeKey)
		{
			Dictionary<string, int> data = new Dictionary<string, int>();
			foreach (KeyValuePair<TKey, int> pair in dictionary)
			{
				data[writeKey(pair.Key)] = pair.Value;
			}
			return data;
		}

		#endregion
	}
}
