/*
 * Sends the injected puzzle data as a Puzzle tracking call with user and level data. It then
 * pushes a separate Pitaya record of type puzzle_mission_done.
 */
using Pitaya.Services;
using System.Collections.Generic;

namespace Alsanor.Hex4
{
    public class TrackPuzzleSignal : strange.extensions.signal.impl.Signal<TrackPuzzle.TrackPuzzleData> { }


    public class TrackPuzzle : TrackBase
    {
        [Inject]
        public TrackPuzzleData trackPuzzleData { get; set; }

        [Inject]
        public IPitayaService pitayaService { get; set; }
        
        public override void Execute()
        {
            TrackingCall t = new TrackingCall { id = TrackingCallId.Puzzle };
            t.trackPuzzleData = trackPuzzleData;
            
            FillUserData(t);
            FillLevelData(t);
            trackingService.Track(t);

            // This record carries only the picture id and device id, not the user or level fields
            // filled into t above. It is pushed on every run, after the tracking call.
            var logJson = new Dictionary<string, string>();
            logJson["type"] = "puzzle_mission_done";
            logJson["pic_id"] = trackPuzzleData.picId.ToString();
            logJson["device_id"] = Alsanor.DeviceInfo.DeviceId.uniqueIdentifier;
            pitayaService.pushLog(logJson);
        }

        public class TrackPuzzleData
        {
            public int picId { get; set; }
        }
    }
}
