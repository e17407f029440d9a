using UnityEngine;

namespace Alsanor.Hex4
{
    public class TrackForceUpdateSignal : strange.extensions.signal.impl.Signal<TrackForceUpdate.TrackForceUpdateData> { }

    /// <summary>
    /// Sends a Force_Update tracking call with the injected payload plus user and level fields.
    /// </summary>
    public class TrackForceUpdate : TrackBase
    {
        [Inject]
        public TrackForceUpdateData trackForceUpdateData { get; set; }

        public override void Execute()
        {
            TrackingCall t = new TrackingCall { id = TrackingCallId.Force_Update };
            t.trackForceUpdateData = trackForceUpdateData;

            FillUserData(t);
            FillLevelData(t);
            trackingService.Track(t);
        }

        /// <summary>
        /// Payload for a forced update. All three values are plain strings passed on as set, with
        /// no format check here.
        /// </summary>
        public class TrackForceUpdateData
        {
            /// <summary>
            /// The channel where user download the app
            /// </summary>
            public string channel_id;

            /// <summary>
            /// The version of mini that is forced to update
            /// x.xx.0
            /// </summary>
            public string version;

            /// <summary>
            /// The version of mini client installed on the user's device
            /// xxxx
            /// </summary>
            public string mini_version;
        }
    }
}
