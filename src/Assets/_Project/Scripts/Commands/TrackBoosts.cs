/*
 * Sends one tracking event for a boost action. The event carries the injected TrackBoostData along
 * with the user and level fields that the base class helpers fill in.
 */
namespace Alsanor.Hex4
{
    public class TrackBoosts : TrackBase
    {
        [Inject]
        public TrackBoostData trackBoostData { get; set; }

        public override void Execute()
        {
            TrackingCall t = new TrackingCall { id = TrackingCallId.Boosts };
            t.trackBoostData = trackBoostData;

            // Both fill steps run before Track, so the event is complete when it is sent.
            FillUserData(t);
            FillLevelData(t);
            trackingService.Track(t);
        }

        public class TrackBoostData
        {
            public string action_made { get; set; }

            public string boost_name { get; set; }

            public int price { get; set; }

            public string currency_type { get; set; }
        }
    }
}
