/*
 * Forwards injected mission data as a Mission tracking call, with user and level data added by
 * TrackBase before it is sent.
 */
using UnityEngine;

namespace Alsanor.Hex4
{
    public class TrackMissionSignal : strange.extensions.signal.impl.Signal<TrackMission.TrackMissionData> { }


    public class TrackMission : TrackBase
    {
        [Inject]
        public TrackMissionData trackMissionData { get; set; }
        
        public override void Execute()
        {
            TrackingCall t = new TrackingCall { id = TrackingCallId.Mission };
            t.trackMissionData = trackMissionData;

            FillUserData(t);
            FillLevelData(t);
            trackingService.Track(t);
        }
        
        /// <summary>
        /// Fields are plain public values set by whoever dispatches TrackMissionSignal.
        /// </summary>
        public class TrackMissionData
        {
            public int mission_id;

            public int days;

            public string action_made;

            public int lvl;
            
            public int mission_type;
        }
    }
}
