/*
 * Sends a SOCIAL tracking call that carries the injected social data, after user and level data
 * are filled in.
 */
using UnityEngine;

namespace Alsanor.Hex4
{
    public class TrackSocialSignal : strange.extensions.signal.impl.Signal<TrackSocial.TrackSocialData> { }

    public class TrackSocial : TrackBase
    {
        /// <summary>
        /// These three codes are the values meant for TrackSocialData.type, as its own comment
        /// lists them. Nothing here checks that the type is one of them.
        /// </summary>
        public const string SHARE_LINK = "sl";
        public const string SHARE_PICTURE = "sp";
        public const string FB_INVITE = "fi";

        [Inject]
        public TrackSocialData trackSlData { get; set; }

        public override void Execute()
        {
            TrackingCall t = new TrackingCall { id = TrackingCallId.SOCIAL};
            t.trackSocialData = trackSlData;

            FillUserData(t);
            FillLevelData(t);
            trackingService.Track(t);
        }

        public class TrackSocialData
        {
            /// <summary>
            /// The social action type
            /// sl=Share Link /sp=Share Picture/fi = Facebook Invite
            /// </summary>
            public string type;
         
        }
    }
}
