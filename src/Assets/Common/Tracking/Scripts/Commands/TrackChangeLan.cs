using UnityEngine;

namespace Alsanor.Hex4
{
    public class TrackLangSignal : strange.extensions.signal.impl.Signal<TrackChangeLan.TrackChangLangData> { }

    /// <summary>
    /// Records a language switch, sending the injected from/to pair with user and level fields.
    /// </summary>
    public class TrackChangeLan : TrackBase
    {
        [Inject]
        public TrackChangLangData trackData { get; set; }

        public override void Execute()
        {
            TrackingCall t = new TrackingCall { id = TrackingCallId.Change_Lang };
            // The payload is attached first; the Fill calls add their fields to the same call.
            t.trackLangData = trackData;

            FillUserData(t);
            FillLevelData(t);
            trackingService.Track(t);
        }

        /// <summary>
        /// Data send to the server
        /// for track language
        /// </summary>
        public class TrackChangLangData
        {
            //From which language
            public string frm;

            //To which language
            public string to;
        }
    }
}
