/*
 * Holds the values collected for one tracking call: funnel and level identifiers, round outcome
 * and move counts, special-piece creation counts, purchases, boost use and account totals. It also
 * carries optional sub-records for gacha, payment, boosts, missions, forced updates, puzzles,
 * social actions and language changes. The constructor gives strings empty values and gives the
 * three dictionaries and appTracking fresh instances, so those can be filled without null checks.
 * transactionData, both Stats, the arrays and the sub-records stay null until assigned. The nested
 * Stats summarizes a list of integers.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Alsanor.Hex4
{	
	public class TrackingCall
	{
		public class Stats
		{		
			public int min;
			public int max;
			public int mean;
			public int median;
			public int total;			
			/// <summary>
			/// Sorts the caller's list in place, so its order changes; an empty list leaves every
			/// field at 0.
			/// </summary>
			public Stats (List<int> data)
			{
				if (data.Count > 0) {
					// Starting at int.MaxValue means the first element always replaces it.
					min = int.MaxValue;
					data.Sort ();
					// For even counts the median is the lower middle element: [4, 1, 3, 2] sorts
					// to [1, 2, 3, 4], and index (4 - 1) / 2 = 1 gives 2.
					median = data [(data.Count - 1) / 2];
					for (int i=0, count = data.Count; i<count; i++) {
						var num = data [i];
						total += num;
						min = Math.Min (min, num);
						max = Math.Max (max, num);
					}
					// Integer division truncates the mean: a total of 10 over 4 values gives 2.
					mean = total / data.Count;			
				}
			}
		}

		public TrackingCall ()
		{			
			this.funnelName = string.Empty;
			this.currentLevelName = string.Empty;
			this.transactionData = null;
			this.itemsBought = new Dictionary<string, int> ();
			this.boostsUsed = new Dictionary<BoostType, int> ();
			this.purchasedBoostsUsed = new Dictionary<BoostType, int> ();
			this.appTracking = new AppTrackingData { maxLevelName = string.Empty };
		}

		public int frinedCount;
		public int inviteFriendCount;

		public TrackingCallId id { get; set; }

		public int funnelId { get; set; }

		public string funnelName { get; set; }

		public AppTrackingData appTracking { get; set; }

		public int currentLevel { get; set; }

		public string currentLevelName { get; set; }

		public int moves { get; set; }

		public int score { get; set; }

		public int maxMoves { get; set; }

		public RoundStats.Result result { get; set; }

		public int companionUsed { get; set; }

		public int extraMovesBought { get; set; }

		public int objectiveItemsRequired { get; set; }

		public int objectiveItemsCollected { get; set; }

		public int singleMovesCreated { get; set; }

		public int doubleMovesCreated { get; set; }

		public int bulletsCreated { get; set; }

		public int bombsCreated { get; set; }

		public int rainbowsCreated { get; set; }

		public int supersMerged { get; set; }

		public int movesCompanionCharged { get; set; }

		public int averageAmountMovesBeforeCompanion { get; set; }

		public int possibleAmountCompanionCharges { get; set; }

		public Stats cascadesStats { get; set; }

		public Stats possibleMovesStats { get; set; }

		public IDictionary<string, int> itemsBought { get; set; }

		public IDictionary<BoostType, int> boostsUsed { get; set; }

		public IDictionary<BoostType, int> purchasedBoostsUsed { get; set; }

		public TrackCurrencyTransaction.TransactionData transactionData { get; set; }


		public int stars { get; set; }
		
		public int prechargeFriends { get; set; }

		public int[] preStageItemID { get; set; }

		public int allStars { get; set; }
		
		public int allDiamonds { get; set; }
		
		public int allCoins { get; set; }

		public int allAvatarItemNum { get; set; }
		
		public int allMiniNum { get; set; }

		public int[] allMiniID{ get; set; }
		
		public int dailyMissionNum { get; set; }
		
		public int normalMissionNum { get; set; }

		public int energyCost { get; set; }

		public int companionSkill { get; set; }

		public int lucky_bonus { get; set; }

		public bool isGoldBonus { get; set; }
		
		public long saveVer { get; set; }
		
		public int avatarID { get; set; }
		
		public int skill_times { get; set; }

		public int[] itemIDofAvatar { get; set; }

		public int miniID { get; set; }

		public string level_objective { get; set; }

		public TrackGacha.TrackGachaData trackGachaData { get; set; }
		
		public TrackPayment.TrackPaymentData trackPaymentData { get; set; }

		public TrackBoosts.TrackBoostData trackBoostData {get;set;}

		public TrackMission.TrackMissionData trackMissionData {get; set;}

		public TrackForceUpdate.TrackForceUpdateData trackForceUpdateData {get; set;}
		    
		public string bonus_name {get;set;}
		
		public int bonus_rarity {get;set;}
		
		public TrackPuzzle.TrackPuzzleData trackPuzzleData {get;set;}
		
		public TrackSocial.TrackSocialData trackSocialData {get;set;}
		
		public TrackChangeLan.TrackChangLangData trackLangData {get;set;}
	}

}
