/*
 * Collects gameplay, payment, social and session statistics, keeps running totals in a file under
 * the app's persistent data folder, and sends each event through the static Tracking.Tracking
 * sender under a short event name. Awake loads the stored data, registers the session start and
 * end handlers, and sends the first funnel step. Each public Track call builds a dictionary of
 * common fields, then lets a per-id handler add its fields and send it, and finally writes the
 * stored data back. Shared state is the persisted TrackingServiceData plus in-memory session and
 * round timestamps, which the session handlers and round handlers read and update in turn.
 */
using System;
using System.Collections.Generic;
using Alsanor.Tracking;
using Alsanor.Utils;
using Alsanor.DeviceInfo;
using System.IO;
using Alsanor.ThreadSafe;

namespace Alsanor.Hex4
{
	public class TrackingService : UnityEngine.MonoBehaviour, ITrackingService
	{
		const string PERSISTENT_DATA_FILENAME = "trackingPersistentData";

		string _persistentDataPath;
		PersistentData<TrackingServiceData> _persistentData;
		DateTime _sessionStart;
		DateTime _sessionEnd;
		int _levelAtSessionStart;
		string _levelNameAtSessionStart = string.Empty;
		int _amountRoundsAtSessionStart;
		DateTime _roundStart;
		SbsCoreService _sbsCoreService;
		FacebookService _facebookService;
		ConfigService _configService;

		public GatherAppTrackingDataSignal gatherAppTrackingData { private get; set; }

		/// <summary>
		/// True only when stored data exists and the summed amount from AddPayment is above zero,
		/// so a refund-free player with no purchases reads false.
		/// </summary>
		public bool playerIsBuyer { get { return _persistentData != null && _persistentData.data.totalAmountSpent > 0; } }

		public PersistentData<TrackingServiceData> persistentData { get { return _persistentData; } }

		public string socialId { set {} }

		void Awake ()
		{
			// The file lives in Unity's per-app persistent folder, so the totals survive restarts
			// and are read back by Load below.
			_persistentDataPath = Path.Combine(UnityEngine.Application.persistentDataPath, PERSISTENT_DATA_FILENAME);

			_persistentData = new PersistentData<TrackingServiceData>(_persistentDataPath);

			// These lookups only find services on the same GameObject; any of them may be null,
			// and AddServiceData checks the core and Facebook ones before use.
			_sbsCoreService = GetComponent<SbsCoreService>();
			_facebookService = GetComponent<FacebookService>();
			_configService = GetComponent<ConfigService>();

			// All three timestamps start equal, so the first OnSessionStart finds _sessionEnd not
			// later than _roundStart and does not shift the round start.
			_sessionStart = DateTime.UtcNow;
			_sessionEnd = DateTime.UtcNow;
			_roundStart = DateTime.UtcNow;

			// Loading happens before the first Track call so that TrackFunnel compares the
			// start_loading step against the stored lastFunnelStep rather than a fresh value.
			_persistentData.Load();

			Tracking.Tracking.onSessionEnd = OnSessionEnd;
			Tracking.Tracking.onSessionStart = OnSessionStart;
			var funnerCall = new TrackingCall() { id = TrackingCallId.Funnel, funnelId = (int)TrackingFunnelId.start_loading, funnelName = TrackingFunnelId.start_loading.ToString() };
			Track(funnerCall);
		}

		/// <summary>
		/// Builds the extra fields attached to payments: app data from the signal, common and
		/// streak fields, and the device id under "mid".
		/// </summary>
		public Dictionary<string, object> GetPaymentTrackingData ()
		{
			Dictionary<string, object> data = new Dictionary<string, object>() ;
            AppTrackingData appTracking = new AppTrackingData () {
				reason = string.Empty, maxLevelName = string.Empty };
            // Without a listener on the signal the reason key is left out, and the common app
            // fields are filled from the empty default object instead.
            if (gatherAppTrackingData != null)
            {
                gatherAppTrackingData.Dispatch (appTracking);
				data ["reason"] = appTracking.reason;
            }
			AddCommonData (data ,appTracking);
			AddStreakData(data);
			
            data["mid"] = DeviceId.uniqueIdentifier;

			return data;
		}

		/// <summary>
		/// Common fields go into the dictionary first so every handler sends them along with its
		/// own keys; handlers may overwrite some of them, as TrackRoundStart does with rlvl.
		/// </summary>
		public void Track(TrackingCall trackingCall)
		{
			Dictionary<string, object> dict = new Dictionary<string, object> ();
			AddCommonData (dict, trackingCall.appTracking , trackingCall);

			switch (trackingCall.id)
			{
				case TrackingCallId.StartOfRound:
					TrackRoundStart(dict, trackingCall);
					break;

				case TrackingCallId.EndOfRound:
					// RoundEnd runs first so the per-day totals it updates are already current
					// when AddSumikkoData copies days, dmin and denergy into the end-of-round
					// event.
					RoundEnd(trackingCall);
					TrackRoundEnd(dict, trackingCall);
					break;

				case TrackingCallId.Funnel:
					TrackFunnel(dict, trackingCall);
					break;

				case TrackingCallId.HardCurrencyTransaction:
					TrackHardCurrencyTransaction(dict, trackingCall);
					break;

				case TrackingCallId.Gacha:
					TrackGacha(dict, trackingCall);
					break;

				case TrackingCallId.Payment:
					TrackPayment(dict, trackingCall);
					break;

				case TrackingCallId.Boosts:
				TrackBoost(dict, trackingCall);
					break;

				case TrackingCallId.Mission:
					TrackMission(dict, trackingCall);
				break;

				case TrackingCallId.Force_Update:
					TrackForceUpdate(dict, trackingCall);
				break;

				case TrackingCallId.Puzzle:
					TrackPuzzle(dict, trackingCall);
				break;	
	
				case TrackingCallId.SOCIAL:
				TrackSocial (dict,trackingCall);
				break;

				case TrackingCallId.Change_Lang:
				TrackChangeLang(dict, trackingCall);
				break;
			}

			// Written after every call, including ids with no matching case, which send nothing
			// but still persist any change made by AddCommonData.
			_persistentData.Write();
		}

		public void TrackChangeLang(Dictionary<string, object> dict, TrackingCall trackingCall)
		{
			dict["from"] =trackingCall.trackLangData.frm;
			dict["to"]=trackingCall.trackLangData.to;
			Tracking.Tracking.Track("slang", dict);
		}

		public void TrackSocial(Dictionary<string, object> dict, TrackingCall trackingCall)
		{
			dict["type"]=trackingCall.trackSocialData.type;
			Tracking.Tracking.Track("social", dict);
		}

        public void TrackForceUpdate(Dictionary<string, object> dict, TrackingCall trackingCall)
        {
			dict["minVer"] = trackingCall.trackForceUpdateData.mini_version;
			dict["ver"] = trackingCall.trackForceUpdateData.version;
			dict["chanel"] = trackingCall.trackForceUpdateData.channel_id;
			Tracking.Tracking.Track("forceUp", dict);
        }


		public void TrackMission(Dictionary<string, object> dict, TrackingCall trackingCall)
        {
			dict["misid"] = trackingCall.trackMissionData.mission_id;
			// onlineDays is the persisted day count that RoundEnd increments on the first round
			// ending of a new day.
			dict["days"] = persistentData.data.onlineDays;
			dict["am"] = trackingCall.trackMissionData.action_made;
			dict["lvl"] = trackingCall.trackMissionData.lvl;
			dict["mitp"] = trackingCall.trackMissionData.mission_type;
			Tracking.Tracking.Track("missions", dict);
        }

		public void TrackBoost(Dictionary<string, object> dict, TrackingCall trackingCall)
		{
			dict["am"] = trackingCall.trackBoostData.action_made;
			dict["bn"] = trackingCall.trackBoostData.boost_name;
			dict["price"] = trackingCall.trackBoostData.price;
			dict["ct"] = trackingCall.trackBoostData.currency_type;
			Tracking.Tracking.Track("boosts", dict);
		}

        public void TrackGacha(Dictionary<string, object> dict, TrackingCall trackingCall)
        {
            dict["ptype"] = trackingCall.trackGachaData.gachaType;
            dict["price"] = trackingCall.trackGachaData.price;
            dict["ith"] = trackingCall.trackGachaData.themeName;
            dict["gpr"] = trackingCall.trackGachaData.gatchProgess;

            dict["in"] = trackingCall.trackGachaData.itemName;
            dict["it"] = trackingCall.trackGachaData.itemType;
            dict["wsrc"] = trackingCall.trackGachaData.wSource;
            dict["rs"] = trackingCall.trackGachaData.rareStatus;
            // gachaOpenNum is the persisted counter that OnSessionStart sets back to zero when a
            // new calendar day has begun.
            dict["gnum"] = persistentData.data.gachaOpenNum;

            dict["ticket"] = trackingCall.trackGachaData.gachaTicketNum;

	
            Tracking.Tracking.Track("gtch", dict);
        }

		public void TrackPuzzle(Dictionary<string, object> dict, TrackingCall trackingCall)
        {
			dict["picId"] = trackingCall.trackPuzzleData.picId;
			
            Tracking.Tracking.Track("puzzle", dict);
        }

        public void TrackPayment(Dictionary<string, object> dict, TrackingCall trackingCall)
        {
            dict["step"] = trackingCall.trackPaymentData.step;
            dict["st1"] = trackingCall.trackPaymentData.st1;
            dict["order_id"] = trackingCall.trackPaymentData.order_id;
            dict["ec"] = trackingCall.trackPaymentData.ec;
            dict["em"] = trackingCall.trackPaymentData.em;
			dict["reason"] = trackingCall.trackPaymentData.reason;
			
            Tracking.Tracking.Track("payment_details", dict);
        }

		
		/// <summary>
		/// A dictionary passed by the caller is filled in place; type is set first and the common
		/// fields are added on top before sending.
		/// </summary>
		public void TrackEvent(string eventType, Dictionary<string, object> dict = null)
		{
			if(dict == null)
			{
				dict = new Dictionary<string, object>();
			}

			dict["type"] = eventType;
			GatherCommonData(dict);
			
			Tracking.Tracking.Track("event", dict);
		}

		public void TrackFacebookGeneral(string type)
		{
			var dict = GetFacebookBaseTrackingData();
			dict["type"] = type;
			
			Tracking.Tracking.Track("facebook", dict);
		}

		public void TrackFacebookRequestsSend(string type, string receiverFbIds, string requestId, int amountInBatch)
		{
			var dict = GetFacebookBaseTrackingData();
			dict["type"] = type;
			// A request id that does not parse as a whole number is sent as 0, because
			// SafeParseInt returns the TryParse default.
			dict["request_id"] = SafeParseInt(requestId);
			dict["receivers"] = receiverFbIds;
			dict["num_sent"] = amountInBatch;
			
			Tracking.Tracking.Track("rqs", dict);
		}

		public void TrackFacebookRequestsResponse(string type, string senderFbId, string requestId)
		{
			var dict = GetFacebookBaseTrackingData();
			dict["type"] = type;
			dict["sender"] = SafeParseInt(senderFbId);
			
			// GetRequests returns "IDREQUEST_IDRECIPIENT", we want the IDREQUEST
			long requestIdNumber = 0;
			try
			{
				requestIdNumber = SafeParseInt(requestId.Split('_')[0]);
			}
			catch
			{
			}
			dict["request_id"] = requestIdNumber;				
			
			Tracking.Tracking.Track("rqr", dict);
		}

		/// <summary>
		/// Adds to the running total used by playerIsBuyer and sent as pay_pit, and writes it at
		/// once rather than waiting for the next Track call.
		/// </summary>
		public void AddPayment(float amountSpent)
		{
			_persistentData.data.totalAmountSpent += amountSpent;
			_persistentData.Write();
		}

		private Dictionary<string, object> GetFacebookBaseTrackingData()
		{
			var dict = new Dictionary<string, object>();
			GatherCommonData(dict);
			return dict;
		}

		/// <summary>
		/// Gathers the same common fields as Track for events that do not come through it; the app
		/// data object starts with empty strings so the listener only needs to fill what it knows.
		/// </summary>
		void GatherCommonData(Dictionary<string, object> dict)
		{
            AppTrackingData appTracking = new AppTrackingData() {
				reason = string.Empty, maxLevelName = string.Empty };

            if (gatherAppTrackingData != null)
            {
                gatherAppTrackingData.Dispatch (appTracking); 
            }

			AddCommonData (dict, appTracking);
		}

		/// <summary>
		/// Any exception inside is logged and swallowed, so keys added before the failure stay in
		/// the dictionary and the event is still sent by the caller.
		/// </summary>
		private void AddCommonData(Dictionary<string, object> dict,AppTrackingData appTracking,  TrackingCall trackCall = null)
		{
			try {
				if (appTracking != null) {
					dict ["cvn"] = appTracking.configVersion;
					dict ["lvl"] = appTracking.maxLevel;
					dict ["lvln"] = appTracking.maxLevelName;
					dict ["energy"] = appTracking.lives;
					dict ["hac"] = appTracking.currency;
					dict ["soc"] = appTracking.softCurrency;
					dict ["gtchtick"] = appTracking.gacha_ticket;
					dict ["fp"] = appTracking.fp;
				}
				
				if(_persistentData.data != null) {
					dict["age"] = _persistentData.data.age;
					dict["rlvl"] = _persistentData.data.lastLevelPlayed;
					dict["rlvln"] = _persistentData.data.lastLevelPlayedName;
					dict["t_rounds"] = _persistentData.data.roundsPlayed;
	                dict["tw_rounds"] = _persistentData.data.roundsWon;
	                dict["tl_rounds"] = _persistentData.data.roundsLost;
					dict["pay_pit"] = _persistentData.data.totalAmountSpent;
					// The id sent to Tracking is the one stored on a previous pass; AddServiceData
					// below stores a fresh id from the Facebook service, so a new login reaches
					// Tracking on the following call.
					Tracking.Tracking.facebookUserId = _persistentData.data.fbId;
				}
					
				if (trackCall != null)
				{
					// Friend and invite counts are only added when a TrackingCall is present,
					// which is the case for calls routed through Track.
					dict["fcount"] = trackCall.frinedCount;
					dict["icount"] =trackCall.inviteFriendCount;
					
				}
					
				AddServiceData(dict);
				
			} catch(Exception)
			{
				Log.Error ("TrackingService AddCommonData null Exceptioin", "appTracking is null? " + (appTracking == null) +
                           "   _persistantData is null?  " + (_persistentData == null));
			}	

		}

		private void AddServiceData(Dictionary<string, object> dict)
		{
			// The user id is only added once the core service reports the Authenticated state.
			if(_sbsCoreService != null && _sbsCoreService.state == AuthState.Authenticated)
			{
				dict["sbsuserid"] = Alsanor.Services.SBS.Authentication.GetUserContext().user_id;
			}


			
			if(_facebookService != null && _facebookService.state == FacebookState.LoggedIn)
			{
				// Only updates the stored Facebook id; it is written to disk by whichever caller
				// writes next.
				_persistentData.data.fbId = _facebookService.userId;
				
			}
		}

		private void AddStreakData(Dictionary<string, object> dict)
		{
            dict["tqfstreak"] = _persistentData.data.failStreak;
            dict["tfstreak"] = _persistentData.data.reducedFailStreak;
            dict["twstreak"] = _persistentData.data.winStreak;
		}
		
		/// <summary>
		/// Returns a long despite the name, and 0 for null or text that is not a whole number,
		/// since TryParse sets the out value to 0 on failure.
		/// </summary>
		long SafeParseInt(string number)
		{
			long unixTimeNumber;
			long.TryParse(number, out unixTimeNumber);
			return unixTimeNumber;
		}
		
		/// <summary>
		/// Returns false without touching any state when no listener is attached to the app data
		/// signal; otherwise returns true, even if an exception was swallowed.
		/// </summary>
		bool OnSessionStart(Dictionary<string, object> data)
		{
			try {
				if (gatherAppTrackingData != null)
				{
					Log.Info("TRACKING SERVICE : ON SESSION START");

					_sessionStart = Time.UtcNow();

					// Moves the round start forward by the time spent outside the app. Example:
					// round began 10:00, session ended 10:05, new session at 10:30; the start
					// becomes 10:25, so at 10:40 the round measures 15 minutes, five before and
					// ten after.
					if(DateTime.Compare(_sessionEnd,_roundStart) > 0)
					_roundStart = _roundStart.Add(Time.UtcNow().Subtract(_sessionEnd));
	  

					AppTrackingData appTracking = new AppTrackingData() {
						reason = string.Empty, maxLevelName = string.Empty };
					gatherAppTrackingData.Dispatch (appTracking);
					AddCommonData(data, appTracking);

					// The level, level name and round count saved here are the baselines
					// OnSessionEnd subtracts from or reports as start values.
					_levelAtSessionStart = appTracking.maxLevel;
					_levelNameAtSessionStart = appTracking.maxLevelName;
				
					_amountRoundsAtSessionStart = _persistentData.data.roundsPlayed;

					
					//gacch 次数
					DateTime nowDatetime = DateTime.UtcNow;
					DateTime lastDatatime = _persistentData.data.lastPlayDateTime;
					// True when any of the year, month or day parts of now is larger than the
					// stored last play time; a never-set stored value (year 1) always triggers it.
					// The stored time itself is only advanced by RoundEnd.
					if(nowDatetime.Year > lastDatatime.Year || nowDatetime.Month > lastDatatime.Month || nowDatetime.Day > lastDatatime.Day)
					{
						_persistentData.data.gachaOpenNum = 0;
					}
				}
				else
				{
					return false;
				}
			} catch(Exception)
			{
			}
			return true;
		}
		
		/// <summary>
		/// Adds session duration in whole seconds and the rounds played since OnSessionStart, e.g.
		/// 12 rounds at start and 15 now gives rounds 3, then the current common and streak fields.
		/// </summary>
		void OnSessionEnd(Dictionary<string, object> data)
		{
			try {
				if (gatherAppTrackingData == null) 
					return;
				Log.Info("TRACKING SERVICE : ON SESSION END");

				var duration = Time.UtcNow().Subtract(_sessionStart);
				data["duration"] = (int) duration.TotalSeconds;
				data["rounds"] = _persistentData.data.roundsPlayed - _amountRoundsAtSessionStart;
				data["startlvl"] = _levelAtSessionStart;
				data["startlvln"] = _levelNameAtSessionStart;


				AppTrackingData appTracking = new AppTrackingData() {reason = string.Empty, maxLevelName = string.Empty };
				gatherAppTrackingData.Dispatch (appTracking);
				AddCommonData (data, appTracking);
				AddStreakData (data);
	
				// Recorded last so the next OnSessionStart can measure the gap spent outside the
				// app and shift _roundStart by it.
				_sessionEnd = Time.UtcNow();
			} catch (Exception) {
			}
		}

		/// <summary>
		/// Any exception ends the method silently, so a failure part way may leave the round
		/// counted in storage without the sor event being sent.
		/// </summary>
		void TrackRoundStart(Dictionary<string, object> dict, TrackingCall trackingCall)
		{
			try {
				_roundStart = Time.UtcNow();
				
				// The id is kept in persisted data so TrackRoundEnd can attach the same id to the
				// matching eor event.
				var roundId = Guid.NewGuid().ToString("N");
				_persistentData.data.roundId = roundId;
				dict["round_id"] = roundId;
				
				_persistentData.data.roundsPlayed++;
				dict["t_rounds"] = _persistentData.data.roundsPlayed;
				
				// Per-level stats are keyed by level name; if no stored data exists this returns
				// null and the next line throws into the catch.
				var levelData = GetCurrentLevelData(trackingCall);
				levelData.roundsPlayed++;
				dict["rlvl_rounds"] = levelData.roundsPlayed;
				dict["qfwin"] = levelData.defeatsUntilWin;
				// Defeats before the first win, minus quits made with zero moves. Example: three
				// losing rounds, one of them a zero-move quit, give qfwin 3 and fwin 2.
				dict["fwin"] = levelData.defeatsUntilWin - levelData.earlyQuitsUntilWin;

				// Overwrites the rlvl and rlvln values AddCommonData copied from the previous
				// round, so the event reports the level now being started.
				_persistentData.data.lastLevelPlayed = trackingCall.currentLevel;
				_persistentData.data.lastLevelPlayedName = trackingCall.currentLevelName;
				dict["rlvl"] = _persistentData.data.lastLevelPlayed;
				dict["rlvln"] = _persistentData.data.lastLevelPlayedName;

                dict["pcf"] = trackingCall.prechargeFriends;
				
				AddStreakData(dict);
				
				Tracking.Tracking.Track("sor", dict);

				var t = new Dictionary<string, object> ();
				t ["level"]  = ""+ trackingCall.currentLevel;
				t ["avatarID"] = "" + trackingCall.avatarID;
				t ["miniID"] = "" + trackingCall.miniID;
				string preBaffString = "pre_buff_";
				// One key per pre-stage item, numbered from 0 by position; a null preStageItemID
				// array throws into the catch after sor was already sent.
				for(int i = 0; i < trackingCall.preStageItemID.Length; i++)
				{
					t [preBaffString + i ] = "" + trackingCall.preStageItemID[i];
				}
			} catch (Exception) {
			}
		}
		
		void TrackRoundEnd(Dictionary<string, object> dict, TrackingCall trackingCall)
		{
			try {
				dict["round_id"] = _persistentData.data.roundId;

				// Measured from _roundStart, which OnSessionStart may have pushed forward to leave
				// out time spent outside the app.
				var roundTime = (int)Time.UtcNow().Subtract(_roundStart).TotalSeconds;
				dict["duration"] = roundTime;
				dict["mmove"] = trackingCall.maxMoves;
				dict["move"] = trackingCall.moves;
				dict["score"] = trackingCall.score;
				dict["stars"] = trackingCall.stars;
				
				var levelData = GetCurrentLevelData(trackingCall);
				
				int outcome = 0;
				switch (trackingCall.result)
				{
					// A loss raises both fail streaks and the lost total and clears the win
					// streak; defeatsUntilWin only grows until the level's first win.
					case RoundStats.Result.Lost:
						_persistentData.data.failStreak++;
						_persistentData.data.reducedFailStreak++;
						_persistentData.data.winStreak = 0;
	                    _persistentData.data.roundsLost++;
						if(levelData.roundsWon < 1)
						{
							levelData.defeatsUntilWin++;
						}
						// defeatBeforeBuy only grows while no extra moves were ever bought on this
						// level.
						if(levelData.buyExtraMoveTimes <=0)
						{
							levelData.defeatBeforeBuy ++;
						}
						outcome = 0;
						break;

					case RoundStats.Result.Won:
						_persistentData.data.failStreak = 0;
						_persistentData.data.reducedFailStreak = 0;
						_persistentData.data.winStreak++;
						_persistentData.data.roundsWon++;
						levelData.roundsWon++;
						outcome = 1;
						break;

					// A quit always raises failStreak; it only raises reducedFailStreak and
					// roundsLost when at least one move was made. A zero-move quit before the
					// level's first win counts as an early quit instead, which fwin subtracts.
					case RoundStats.Result.Quit:
						_persistentData.data.failStreak++;
						if(levelData.roundsWon < 1)
						{
							levelData.defeatsUntilWin++;
						}
						if (trackingCall.moves > 0)
						{
							_persistentData.data.reducedFailStreak++;
	                        _persistentData.data.roundsLost++;
						}
						else if(levelData.roundsWon < 1)
						{
							levelData.earlyQuitsUntilWin++;
						}
						if(levelData.buyExtraMoveTimes <=0)
						{
							levelData.defeatBeforeBuy ++;
						}
						_persistentData.data.winStreak = 0;
						outcome = 2;
						break;
				}
				AddStreakData(dict);
				
                dict["tw_rounds"] = _persistentData.data.roundsWon;
                dict["tl_rounds"] = _persistentData.data.roundsLost;
                dict["outcome"] = outcome;
				// roundsPlayed here is the value already raised by TrackRoundStart for the same
				// level name.
				dict["rlvl_rounds"] = levelData.roundsPlayed;
				dict["rlvl_wrounds"] = levelData.roundsWon;
				dict["qfwin"] = levelData.defeatsUntilWin;
				dict["fwin"] = levelData.defeatsUntilWin - levelData.earlyQuitsUntilWin;
				dict["mobj"] = trackingCall.objectiveItemsRequired;
				dict["obj"] = trackingCall.objectiveItemsCollected;
				dict["pms"] = trackingCall.extraMovesBought;
	            dict["sswap"] = trackingCall.singleMovesCreated;
				dict["bswap"] = trackingCall.doubleMovesCreated;
				dict["m5"] = trackingCall.bulletsCreated;
	            dict["m6"] = trackingCall.bombsCreated;
				dict["m7"] = trackingCall.rainbowsCreated;
	            dict["mug"] = trackingCall.supersMerged;
				dict["cu"] = trackingCall.companionUsed;
				dict["rcc"] = trackingCall.movesCompanionCharged;

				dict["rcu"] = trackingCall.averageAmountMovesBeforeCompanion;
				dict["pcu"] = trackingCall.possibleAmountCompanionCharges;

				dict["pma"] = trackingCall.possibleMovesStats.mean;
				dict["pmmed"] = trackingCall.possibleMovesStats.median;
				dict["pmmin"] = trackingCall.possibleMovesStats.min;
				dict["pmmax"] = trackingCall.possibleMovesStats.max;

				dict["pcf"] = trackingCall.prechargeFriends ;

				dict["bonus_name"] = trackingCall.bonus_name;
				

				AddBoostUsageData(dict, trackingCall);
               
				AddSumikkoData(dict, trackingCall);
				Tracking.Tracking.Track("eor", dict);

				var t = new Dictionary<string, object> ();
				t ["level"]  = ""+ trackingCall.currentLevel.ToString ();
				t ["win"]  = "" + trackingCall.result.ToString ();
				
				t ["score"] = "" + trackingCall.score.ToString ();
				t ["stars"] = "" + trackingCall.stars.ToString ();
				t ["maxMoves"] = "" + trackingCall.maxMoves.ToString ();
				t ["useMoves"] = "" + trackingCall.moves.ToString ();
				t ["comSkillNum"] = "" + trackingCall.skill_times.ToString ();
				t ["objectiveCollect"] = "" + trackingCall.objectiveItemsCollected.ToString ();
				t ["objectiveRequired"] = "" + trackingCall.objectiveItemsRequired.ToString ();
				t ["is_luckbonus"] = trackingCall.isGoldBonus.ToString ();
		
			} catch (Exception) {
			}
		}

		
		/// <summary>
		/// Adds collection totals, owned-item lists, daily activity and companion fields to the
		/// end-of-round event.
		/// </summary>
		void AddSumikkoData(Dictionary<string, object> dict, TrackingCall trackingCall)
		{
			dict["allstars"] = trackingCall.allStars;
			dict["alldia"] = trackingCall.allDiamonds;
			dict["allcoin"] = trackingCall.allCoins;
			dict["mdaily"] = trackingCall.dailyMissionNum;
			dict["mnormal"] = trackingCall.normalMissionNum;
			dict["allItems"] = trackingCall.allAvatarItemNum;

			string ptyItemNameStr = "psi_";
			for(int i = 0; i < trackingCall.preStageItemID.Length; i++)
			{
				// psi_ keys are numbered by position, so duplicate item ids each get their own
				// key.
				dict[ptyItemNameStr + i] = trackingCall.preStageItemID[i];
			}

			string itemName = "imini_";
			for(int i = 0; i < trackingCall.allMiniID.Length; i++)
			{
				int id = trackingCall.allMiniID[i];
				// imini_ keys use the id itself as suffix, so a repeated id yields one key rather
				// than two.
				dict[itemName + id] = id;
			}
			
			
			dict["nmini"] = trackingCall.allMiniNum;
			dict["days"] = persistentData.data.onlineDays;
			dict["dmin"] = persistentData.data.onlineMinutesOfDay;
			dict["denergy"] = persistentData.data.energyOfDay;
			dict["skill"] = trackingCall.companionSkill;

			dict["lubonus"] = trackingCall.lucky_bonus;
	
			dict["gbonus"] = trackingCall.isGoldBonus;
	
			dict["charid"]	 = trackingCall.avatarID;
			dict["skltms"]	 = trackingCall.skill_times;
			dict["minid"]	 = trackingCall.miniID;

            dict["saveVer"] = trackingCall.saveVer.ToString();

			//container item
			int valueItemId = 0;
			// Always writes exactly three keys con0 to con2, padding with 0. Example:
			// itemIDofAvatar [42] gives con0 42, con1 0, con2 0.
			for(int i = 0; i < 3; i++)
			{
				valueItemId = 0;
				if( i < trackingCall.itemIDofAvatar.Length )
				{
					valueItemId = trackingCall.itemIDofAvatar[i];
				}
				
				dict["con" + i] = valueItemId;
			}

		}
		
		/// <summary>
		/// The three arrays are parallel by position: fields[i] and fieldsPurchase[i] both describe
		/// boosts[i], and the loop stops at the shorter of fields and boosts.
		/// </summary>
		void AddBoostUsageData(Dictionary<string, object> dict, TrackingCall trackingCall)
		{
			var fields = new []{"ib_ct", "ib_hs", "ib_is"};
			var fieldsPurchase = new []{"ib_ct_p", "ib_hs_p", "ib_is_p"};
			var boosts = new [] { BoostType.TileClear, BoostType.Hailstorm, BoostType.ItemSwap };
			
			for(var i = 0; i < fields.Length && i < boosts.Length; i++)
			{
				//统计道具使用率
				int amount;
				// A boost missing from the dictionary leaves amount at 0, since TryGetValue sets
				// the out value to its default.
				trackingCall.boostsUsed.TryGetValue(boosts[i], out amount);
				dict[fields[i]] = amount;

				amount = 0;
				trackingCall.purchasedBoostsUsed.TryGetValue(boosts[i], out amount);
				dict[fieldsPurchase[i]] = amount;
			}
		}
		
		/// <summary>
		/// Returns the stored stats for the level id, creating and storing an empty entry on first
		/// use; returns null only when no persisted data exists.
		/// </summary>
		public TrackingServiceData.LevelData GetCurrentLevelDataByLevelId(string levelId)
		{
			TrackingServiceData.LevelData dataForLevel = null;
			if (_persistentData.data != null && !_persistentData.data.levelData.TryGetValue (levelId, out dataForLevel)) {
				_persistentData.data.levelData [levelId] = dataForLevel = new TrackingServiceData.LevelData ();
			}
			
			return dataForLevel;
		}
		
		/// <summary>
		/// Same lookup as GetCurrentLevelDataByLevelId, keyed by the call's current level name
		/// rather than its level number.
		/// </summary>
		TrackingServiceData.LevelData GetCurrentLevelData(TrackingCall trackingCall)
		{
			var levelId = trackingCall.currentLevelName;
			
			TrackingServiceData.LevelData dataForLevel = null;
			if (_persistentData.data != null && !_persistentData.data.levelData.TryGetValue (levelId, out dataForLevel)) {
				_persistentData.data.levelData [levelId] = dataForLevel = new TrackingServiceData.LevelData ();
			}
			
			return dataForLevel;
		}
		
		void TrackFunnel(Dictionary<string, object> dict, TrackingCall trackingCall)
		{
			// Steps below the last recorded one are dropped, while an equal step is sent again.
			// Example: with lastFunnelStep 3, step 2 is ignored and step 3 is sent once more.
			if(_persistentData.data == null || trackingCall.funnelId < _persistentData.data.lastFunnelStep)
			{
				return;
			}
			_persistentData.data.lastFunnelStep = trackingCall.funnelId;
			
			dict["step_number"] = trackingCall.funnelId;
			dict["step_description"] = trackingCall.funnelName;
			
			Tracking.Tracking.Track("funnel", dict);

			var t = new Dictionary<string, object> ();
			t.Add ("step_description", trackingCall.funnelName);
		}
		
		void TrackHardCurrencyTransaction(Dictionary<string, object> dict, TrackingCall trackingCall)
		{
			if(trackingCall.transactionData == null)
			{
				Log.Error ("TrackingCall.transactionData == null", "");
				return;
			}
			var tData = trackingCall.transactionData;
			dict["type"] = tData.type;
			dict["amb"] = tData.amountBought;
			dict["ams"] = tData.amountSpent;
			dict["item"] = tData.item;
			dict["abb"] = tData.amountBeforeBuying;

		    // num_round is only added when the bought item appears in the call's itemsBought
		    // dictionary.
		    if (trackingCall.itemsBought.ContainsKey(tData.item))
			{
				dict["num_round"] = trackingCall.itemsBought[tData.item];
			}
	

			// Integer percent of the objective done, e.g. 7 of 20 gives 700 / 20 = 35; the check
			// skips the key when nothing is required, avoiding a division by zero.
			if(trackingCall.objectiveItemsRequired > 0)
				dict["pdone"] = trackingCall.objectiveItemsCollected * 100 / trackingCall.objectiveItemsRequired;
					
			dict["tqfstreak"] = _persistentData.data.failStreak;
            dict["tfstreak"] = _persistentData.data.reducedFailStreak;
            dict["twstreak"] = _persistentData.data.winStreak;
			
			Tracking.Tracking.Track("hact", dict);
		}

		/// <summary>
		/// Updates the per-day activity totals; on the first round ending of a new day they
		/// restart, otherwise they accumulate.
		/// </summary>
		void RoundEnd(TrackingCall trackingCall)
		{
			try {
				DateTime nowDatetime = DateTime.UtcNow;
				DateTime lastDatatime = _persistentData.data.lastPlayDateTime;
				if(nowDatetime.Year > lastDatatime.Year || nowDatetime.Month > lastDatatime.Month || nowDatetime.Day > lastDatatime.Day)
				{
					// On a new day the online minutes restart from the time since session start
					// and the day's energy from this round's cost, and the stored last play time
					// moves to now.
					TimeSpan dif = DateTime.UtcNow.Subtract(_sessionStart);
					
					_persistentData.data.energyOfDay = trackingCall.energyCost;
					_persistentData.data.onlineMinutesOfDay = (int)dif.TotalMinutes;
					_persistentData.data.onlineDays ++;
					_persistentData.data.lastPlayDateTime = DateTime.UtcNow;
				}
				else
				{
					// On the same day the round's minutes, measured from _roundStart, are added to
					// the running total.
					int diff = (int) Time.UtcNow().Subtract(_roundStart).TotalMinutes;
					
					_persistentData.data.energyOfDay += trackingCall.energyCost;
					_persistentData.data.onlineMinutesOfDay += diff;
				}
			} catch (Exception) {
			}
		}
	}
}
