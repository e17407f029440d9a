/*
 * Builds a TrackingCall for the injected call id, fills it from user, level, round and extra data,
 * and hands it to the tracking service. For the start and end of a round it also builds a flat
 * string-to-string record and pushes it through the Pitaya service. Both records share the version
 * fields, which are empty when no build environment config is loaded, and the device id. The
 * end-of-round record reads and also writes the round stats: missing purchase counters are added
 * as 0 so they can be read.
 */
using System.Collections.Generic;
using UnityEngine;
using Pitaya.Services;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
    public class Track : TrackBase
    {
        [Inject]
        public TrackingCallId trackingCallId { get; set; }

        [Inject]
        public IPitayaService pitayaService { get; set; }

        public override void Execute()
        {
            Log.Info("TRACK : CALL ID " + trackingCallId);

            // The Fill steps come from TrackBase and must all run before Track, because the Pitaya
            // records below read fields that those steps set on tc, such as currentLevel, score
            // and preStageItemID.
            TrackingCall tc = new TrackingCall { id = trackingCallId };
            FillUserData(tc);
            FillLevelData(tc);
            FillRoundStats(tc);
            FillSumikkoData(tc);

            trackingService.Track(tc);

            // Every call id is sent to the tracking service above, but only these two ids also
            // produce a Pitaya record; any other id ends here.
            if (trackingCallId == TrackingCallId.StartOfRound)
            {
                //Start of Round
                var logJson = new Dictionary<string, string>();
                logJson["type"] = "start_of_round";
                logJson["level"] = tc.currentLevel.ToString();
                logJson["avatarID"] = tc.avatarID.ToString();
                logJson["miniID"] = tc.miniID.ToString();

                // One key per pre-stage item, numbered from 0. For example, two items give
                // pre_buff_0 and pre_buff_1, and an empty array adds no keys.
                string keyPrefix = "pre_buff_";
                for (int i = 0; i < tc.preStageItemID.Length; i++)
                {
                    logJson[keyPrefix + i] = tc.preStageItemID[i].ToString();
                }

                logJson["version_type"] = BuildEnvironmentConfig.current != null
                    ? BuildEnvironmentConfig.current.buildEnvironment.ToString()
                    : string.Empty;
                logJson["version"] = BuildEnvironmentConfig.current != null
                    ? BuildEnvironmentConfig.current.appVersion
                    : string.Empty;
                logJson["device_id"] = Alsanor.DeviceInfo.DeviceId.uniqueIdentifier;

                pitayaService.pushLog(logJson);
            }
            else if (trackingCallId == TrackingCallId.EndOfRound)
            {
                //End of Round
                var logJson = new Dictionary<string, string>();
                logJson["type"] = "end_of_round";

                logJson["level"] = tc.currentLevel.ToString();
                logJson["win"] = tc.result.ToString();
                logJson["score"] = tc.score.ToString();
                logJson["stars"] = tc.stars.ToString();

                logJson["maxLevel"] = user.levelScores.Count.ToString();
                // Event levels are counted from LevelType.EVENT_BASE_LEVEL, so the number of event
                // scores is offset by that base to give a level number.
                logJson["maxEventLevel"] = (user.eventLevelScores.Count + LevelType.EVENT_BASE_LEVEL).ToString();
                logJson["maxMoves"] = tc.maxMoves.ToString();
                logJson["useMoves"] = tc.moves.ToString();
                logJson["comSkillNum"] = tc.skill_times.ToString();
                logJson["objectiveCollect"] = tc.objectiveItemsCollected.ToString();
                logJson["objectiveRequired"] = tc.objectiveItemsRequired.ToString();

                logJson["version_type"] = BuildEnvironmentConfig.current != null
                    ? BuildEnvironmentConfig.current.buildEnvironment.ToString()
                    : string.Empty;
                logJson["version"] = BuildEnvironmentConfig.current != null
                    ? BuildEnvironmentConfig.current.appVersion
                    : string.Empty;
                logJson["is_luckbonus"] = tc.isGoldBonus.ToString();
                logJson["device_id"] = Alsanor.DeviceInfo.DeviceId.uniqueIdentifier;
                logJson["extraMove"] = tc.extraMovesBought.ToString();
                // Adds a 0 counter when the key is missing so the read on the next line finds an
                // entry. This is a lasting write into roundStats, not only a local default.
                if(!roundStats.itemsBought.ContainsKey("climber_continue"))
                {
                    roundStats.itemsBought["climber_continue"] = 0;
                }
                logJson["buyClimber"] = roundStats.itemsBought["climber_continue"].ToString();
                logJson["buyAnyBuff"] = IsBoughtBuff().ToString();
                // The item collections are stored as JSON strings because the record only holds
                // string values.
                string prestartString = JSON.Serialize(roundStats.prestartItems);
                logJson["prestartItems"] = prestartString;
                string stageString = JSON.Serialize(roundStats.stageItems);
                logJson["stageItems"] = stageString;
                logJson["fight_avatar"] = user.avatarData.currentFightAvatarID.ToString();

                pitayaService.pushLog(logJson);
            }
        }

        /// <summary>
        /// True when climber continues, extra moves or extra boosts were bought at least once this
        /// round. Either missing counter is first added to roundStats as 0, so a round with no
        /// purchases returns false and leaves both keys present.
        /// </summary>
        bool IsBoughtBuff()
        {
            if (!roundStats.itemsBought.ContainsKey("climber_continue"))
            {
                roundStats.itemsBought["climber_continue"] = 0;
            }
            if (!roundStats.itemsBought.ContainsKey("extra_moves"))
            {
                roundStats.itemsBought["extra_moves"] = 0;
            }
            if (roundStats.itemsBought["climber_continue"] > 0 || roundStats.itemsBought["extra_moves"] > 0 || roundStats.extraBoostBought > 0)
            {
                return true;
            }
            return false;
        }
    }
}
