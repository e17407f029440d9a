/*
 * The round's statistics as the rest of the game reaches them; RoundStats implements this, and
 * HandleMatchEnd stores result through it before it dispatches the EndOfRound tracking call.
 */
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public interface IRoundStats
	{
		// chosen before the round
		IDictionary<string, int> prestartItems { get; }
		/// <summary>
		/// Together with prestartItems, these keep their values through Reset in RoundStats, since
		/// they are chosen before the round starts.
		/// </summary>
		int extraBoostBought { get; set; }
		int companionPrecharge { get; set; }
		int companionPrechargeHelpersAmount { get; set; }

		// the round
		RoundStats.Result result { get; set; }
		int moves { get; set; }
		int score { get; set; }
		int stars { get; set; }
		int objectiveItemsRequired { get; set; }
		int objectiveItemsCollected { get; set; }
		int extraMovesBought { get; set; }
		IDictionary<string, int> itemsBought { get; }
		IDictionary<string, int> stageItems { get; }
		IDictionary<BoostType, int> boostsUsed { get; }
		IDictionary<BoostType, int> purchasedBoostsUsed { get; }
		int singleMovesCreated { get; set; }
		int doubleMovesCreated { get; set; }
		int bulletsCreated { get; set; }
		int bombsCreated { get; set; }
		int rainbowsCreated { get; set; }
		int supersMerged { get; set; }
		int amountCascades { get; set; }
		/// <summary>
		/// Get-only: RoundStats works it out from amountCascades and cascadesHistory on every read.
		/// </summary>
		int amountCascadesMax { get; }
		/// <summary>
		/// The collections have no setters, so callers change their contents rather than replace
		/// them.
		/// </summary>
		List<int> cascadesHistory { get; }
		List<int> possibleMovesHistory { get; }
		int companionUsed { get; set; }
		int companionRequiredCharge { get; set; }
		int companionTotalCharge { get; set; }
		int movesCompanionCharged { get; set; }
		List<int> movesCompanionChargedHistory { get; }

		void Reset();
	}
}
