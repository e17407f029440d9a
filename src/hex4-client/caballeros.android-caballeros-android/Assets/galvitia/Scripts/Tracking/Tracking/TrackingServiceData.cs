/*
 * Stores a player's cumulative progress and session figures used for tracking: install and
 * last-play times, round and streak counters, per-level statistics keyed by string, funnel step,
 * Facebook id and amount spent. The constructor stamps both times with the current UTC time and
 * creates a fresh round id of 32 hex digits without hyphens.
 */
using System;
using System.Collections.Generic;
using LitJson;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	public class TrackingServiceData
	{			
		public class LevelData
		{
			public LevelData ()
			{
			}

			public int roundsPlayed { get; set; }
			public int defeatsUntilWin { get; set; }
			public int earlyQuitsUntilWin { get; set; }
			public int roundsWon { get; set; }
			public int defeatBeforeBuy { get; set; }
			public int buyExtraMoveTimes { get; set; }
		}

		public TrackingServiceData ()
		{						
			this.installDateTime = DateTime.UtcNow;
			this.lastLevelPlayed = 0;
			this.lastLevelPlayedName = string.Empty;
			this.roundsPlayed = 0;
			this.roundsWon = 0;
			this.roundsLost = 0;
			this.failStreak = 0; 
			this.reducedFailStreak = 0;
			this.winStreak = 0;
			this.roundId = System.Guid.NewGuid ().ToString ("N");
			this.levelData = new Dictionary<string, LevelData> ();
			this.lastFunnelStep = -1;
			this.fbId = string.Empty;
			this.totalAmountSpent = 0f;
			this.lastPlayDateTime = DateTime.UtcNow;		
		}

		public DateTime installDateTime { get; set; }


		public int lastLevelPlayed { get; set; }


		public string lastLevelPlayedName { get; set; }


		public int roundsPlayed { get; set; }


		public int roundsWon { get; set; }


		public int roundsLost { get; set; }


		public int failStreak { get; set; }


		public int reducedFailStreak { get; set; }


		public int winStreak { get; set; }


		public string roundId { get; set; }

		public Dictionary<string, LevelData> levelData { get; set; }

		public int lastFunnelStep { get; set; }

		public string fbId { get; set; }

		public float totalAmountSpent {get; set;}

		public DateTime lastPlayDateTime { get; set; }

		/// <summary>
		/// These are not set in the constructor, so they start at 0.
		/// </summary>
		public int onlineDays { get; set; }

		public int onlineMinutesOfDay { get; set; }
		public int energyOfDay { get; set; }
		public int gachaOpenNum { get; set; }

		/// <summary>
		/// Derived on each read as whole seconds since install (90.7 s becomes 90) and kept out of
		/// JSON in both directions, so it is never stored or restored.
		/// </summary>
		[JsonIgnore (JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
		public int age {
			get {
				return (int)(DateTime.UtcNow - installDateTime).TotalSeconds;
			}
		}
	}


}
