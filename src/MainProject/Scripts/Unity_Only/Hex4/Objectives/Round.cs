/*
 * Holds the state of one round: move and cascade counters, objective hitpoints, spawn weights per
 * color, minimum lengths for specials, and extra winning conditions. Reset, run after injection,
 * returns these to their start values. Spawn weights are kept twice: the table as set, and a
 * filtered copy without excluded colors. The excluded-colors methods and the colorSpawnPercentages
 * setter rebuild that copy, and the getter and GetRandomColor read it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Alsanor.Utils;

namespace Alsanor.Hex4 {
	public class Round : IRound {

		[Inject]
		public ILevel level { get; set; }

		IDictionary<ColorId, int> _colorSpawnPercentages = new Dictionary<ColorId, int> ();
		IDictionary<ColorId, int> _filteredColorSpawnPercentages = new Dictionary<ColorId, int> ();
		IDictionary<ItemTypeId, int> _specialMinLengths = new Dictionary<ItemTypeId, int> ();
		List<ColorId> _excludedColors = new List<ColorId> ();

		public bool isUserDrag { get; set; }

		public bool isPipeMove { get; set; }

		public bool createSuperGems { get; set; }

		public bool createPossibleMove { get; set; }

		public int maxMoves { get; set; }

		public int moves { get; set; }

		public int cascades { get; set; }

		public int initialObjectiveHitpoints { get; set; }

		public int objectiveHitpoints { get; set; }

		public float progress { get; set; }

		public int comboMinLength { get; set; }

		public GameMode gameMode { get; set; }

		public PhaseType pausedPhase { get; set; }

		public bool showHint { get; set; }

		public int illegalMoves { get; set; }

		public LastActionType lastActionType { get; set; }

		Dictionary<ItemTypeId, int> _extraObjectiveMap = new Dictionary<ItemTypeId, int> ();

		[PostConstruct]
		public void Reset ()
		{
			this.isUserDrag = false;
			this.isPipeMove = false;
			this.createSuperGems = false;
			this.createPossibleMove = false;
			this.maxMoves = 0;
			this.moves = 0;
			this.cascades = 0;

			this.initialObjectiveHitpoints = 0;
			this.objectiveHitpoints = 0;
			this.progress = 0f;

			this.comboMinLength = 0;
			this.gameMode = GameMode.Init;
			this.pausedPhase = PhaseType.None;

			this.showHint = false;
			this.illegalMoves = 0;
			this.lastActionType = LastActionType.Swap;

			_colorSpawnPercentages.Clear ();
			_filteredColorSpawnPercentages.Clear ();
			_specialMinLengths.Clear ();
			_excludedColors.Clear ();
			_extraObjectiveMap.Clear ();
		}

		public void Init ()
		{
		}

		public IDictionary<ColorId, int> colorSpawnPercentages { 
			get {
				// Returns the filtered table, so excluded colors never appear here even though the
				// setter took them.
				return _filteredColorSpawnPercentages;
			}
			set { 
				_colorSpawnPercentages = value; 
				ApplyColorFilter ();
			}
		}

		public int specialMinLength {
			get {
				// With no specials added, this returns Int32.MaxValue.
				int min = Int32.MaxValue;
				foreach (var pair in _specialMinLengths) {
					min = Math.Min (min, pair.Value);
				}
				return min;
			}
		}

		public IList<ColorId> colorOrder { get; set; }

		public void AddSpecialLength (ItemTypeId typeId, int length)
		{
			// A second call for the same type overwrites the earlier length.
			_specialMinLengths [typeId] = length;
		}

		public int GetSpecialLength (ItemTypeId typeId)
		{
			// A type that was never added throws KeyNotFoundException.
			return _specialMinLengths [typeId];
		}

		public void AddToWinningCondition (ItemTypeId itemId, int amount)
		{
			int currentValue = 0;
			// TryGetValue leaves 0 for a missing key, so amounts add up: 3 and then 2 give 5.
			_extraObjectiveMap.TryGetValue (itemId, out currentValue);

			_extraObjectiveMap [itemId] = amount + currentValue;
		}

		public int GetExtraWinningCondition (ItemTypeId itemId)
		{
			int winningCondition = 0;
			_extraObjectiveMap.TryGetValue (itemId, out winningCondition);
			return winningCondition;
		}

		public string GetRandomItem (IDictionary<string, int> spawnPercentages)
		{
			// Weighted pick over string keys; "color1" is returned when nothing is chosen.
			return GetRandomItem (spawnPercentages, "color1", false);
		}

		public ColorId GetRandomColor (bool ignorePercentages)
		{
			return GetRandomItem (colorSpawnPercentages, ColorId.None, ignorePercentages);
		}

        /// <summary>
        /// Walks the table in enumeration order, keeping a running sum of the weights. The first
        /// key whose running sum is above the drawn index wins: with weights A 50, B 30 and C 20
        /// (total 100), index 65 passes A at 50 and picks B at 80. If no key matches, for example
        /// with an empty table, defaultValue is returned.
        /// </summary>
        public T GetRandomItem<T> (IDictionary<T, int> spawnPercentages, T defaultValue, bool ignorePercentages)
		{
			T chosen = defaultValue;
            int total = 0;
			foreach (var pair in spawnPercentages) {
				total += GetPercentage (pair.Value, ignorePercentages);
			}
            int index = (int)(Alsanor.Utils.SeededRandom.NextInt(total));
            int addedPercentages = 0;
			foreach (var pair in spawnPercentages) {
				addedPercentages += GetPercentage (pair.Value, ignorePercentages);
				if (index < addedPercentages) {
					chosen = pair.Key;
					break;
				}
			}
			return chosen;
		}

		int GetPercentage (int value, bool ignorePercentages)
		{
			// With ignorePercentages, every non-zero weight becomes 1 and zero stays 0, so {A:70,
			// B:0, C:30} becomes a uniform choice between A and C.
			return (ignorePercentages && value != 0) ? 1 : value;
		}

		public void AddExcludesColor (ColorId id)
		{
			// Duplicates are kept, and List.Remove takes out one occurrence, so a color added
			// twice stays excluded after one RemoveExcludeColor.
			_excludedColors.Add (id);
			ApplyColorFilter ();
		}

		public void RemoveExcludeColor (ColorId id)
		{
			_excludedColors.Remove (id);
			ApplyColorFilter ();
		}

		public void ClearExcludedColors ()
		{
			_excludedColors.Clear ();
			ApplyColorFilter ();
		}

		void ApplyColorFilter ()
		{
			if (_excludedColors != null) {
				// A new dictionary is made on each rebuild, so a table read from the getter
				// earlier does not see later changes to the exclusions.
				_filteredColorSpawnPercentages = new Dictionary<ColorId, int> ();
				foreach (var pair in _colorSpawnPercentages) {
					if (!_excludedColors.Contains (pair.Key)) {
						_filteredColorSpawnPercentages.Add (pair);
					}
				}
			} else {
				_filteredColorSpawnPercentages = _colorSpawnPercentages;
			}
		}
	}
}
