/*
 * Counters and collections that are written during a round and read when it ends. Each collection
 * is created once and only ever cleared, so a getter returns the same instance in every round, and
 * a caller holding one sees it emptied by Reset. The largest cascade is not stored;
 * amountCascadesMax works it out on each read.
 */
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	// What happened in the round being played, for tracking and the puzzle missions. Reset at the start of
	// a round; what the pre-start chose for the round (items, the companion's precharge) stays.
	public class RoundStats : IRoundStats
	{
		// the numbers the tracking's round outcome gives them
		public enum Result
		{
			/// <summary>
			/// Lost comes first, so it is both the enum's default and the value Reset puts back; a
			/// round counts as lost until HandleMatchEnd stores another result.
			/// </summary>
			Lost,
			Won,
			Quit,
		}

		/// <summary>
		/// These readonly fields are never replaced, so the properties below hand out these same
		/// objects and callers add to them in place.
		/// </summary>
		private readonly Dictionary<string, int> _prestartItems = new Dictionary<string, int>();
		private readonly Dictionary<string, int> _itemsBought = new Dictionary<string, int>();
		private readonly Dictionary<string, int> _stageItems = new Dictionary<string, int>();
		private readonly Dictionary<BoostType, int> _boostsUsed = new Dictionary<BoostType, int>();
		private readonly Dictionary<BoostType, int> _purchasedBoostsUsed = new Dictionary<BoostType, int>();
		private readonly List<int> _cascadesHistory = new List<int>();
		private readonly List<int> _possibleMovesHistory = new List<int>();
		private readonly List<int> _movesCompanionChargedHistory = new List<int>();

		public IDictionary<string, int> prestartItems {
			get { return _prestartItems; }
		}

		public int extraBoostBought { get; set; }

		public int companionPrecharge { get; set; }

		public int companionPrechargeHelpersAmount { get; set; }

		public Result result { get; set; }

		public int moves { get; set; }

		public int score { get; set; }

		public int stars { get; set; }

		public int objectiveItemsRequired { get; set; }

		public int objectiveItemsCollected { get; set; }

		public int extraMovesBought { get; set; }

		public IDictionary<string, int> itemsBought {
			get { return _itemsBought; }
		}

		public IDictionary<string, int> stageItems {
			get { return _stageItems; }
		}

		public IDictionary<BoostType, int> boostsUsed {
			get { return _boostsUsed; }
		}

		public IDictionary<BoostType, int> purchasedBoostsUsed {
			get { return _purchasedBoostsUsed; }
		}

		public int singleMovesCreated { get; set; }

		public int doubleMovesCreated { get; set; }

		public int bulletsCreated { get; set; }

		public int bombsCreated { get; set; }

		public int rainbowsCreated { get; set; }

		public int supersMerged { get; set; }

		// the cascades of the move going on; a finished move's go to the history
		public int amountCascades { get; set; }

		/// <summary>
		/// Starts from the move still going on and keeps the largest finished move in the history:
		/// with a history of [2, 5, 3] and 4 going on, the result is 5; with an empty history, the
		/// result is amountCascades itself.
		/// </summary>
		public int amountCascadesMax {
			get {
				int max = amountCascades;
				for (int i = 0; i < _cascadesHistory.Count; i++)
				{
					if (_cascadesHistory[i] > max)
					{
						max = _cascadesHistory[i];
					}
				}
				return max;
			}
		}

		public List<int> cascadesHistory {
			get { return _cascadesHistory; }
		}

		public List<int> possibleMovesHistory {
			get { return _possibleMovesHistory; }
		}

		public int companionUsed { get; set; }

		public int companionRequiredCharge { get; set; }

		public int companionTotalCharge { get; set; }

		// the moves since the companion was last used
		public int movesCompanionCharged { get; set; }

		public List<int> movesCompanionChargedHistory {
			get { return _movesCompanionChargedHistory; }
		}

		/// <summary>
		/// Leaves prestartItems, extraBoostBought, companionPrecharge and
		/// companionPrechargeHelpersAmount untouched; everything else goes back to Lost, zero or
		/// empty.
		/// </summary>
		public void Reset()
		{
			result = Result.Lost;
			moves = 0;
			score = 0;
			stars = 0;
			objectiveItemsRequired = 0;
			objectiveItemsCollected = 0;
			extraMovesBought = 0;
			_itemsBought.Clear();
			_stageItems.Clear();
			_boostsUsed.Clear();
			_purchasedBoostsUsed.Clear();
			singleMovesCreated = 0;
			doubleMovesCreated = 0;
			bulletsCreated = 0;
			bombsCreated = 0;
			rainbowsCreated = 0;
			supersMerged = 0;
			amountCascades = 0;
			// Because the count above is also set to zero, amountCascadesMax reads 0 right after
			// Reset.
			_cascadesHistory.Clear();
			_possibleMovesHistory.Clear();
			companionUsed = 0;
			companionRequiredCharge = 0;
			companionTotalCharge = 0;
			movesCompanionCharged = 0;
			_movesCompanionChargedHistory.Clear();
		}
	}
}
