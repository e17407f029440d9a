/*
 * Sends a Gacha tracking call that carries the injected gacha data unchanged, together with user
 * and level data filled by TrackBase.
 */
namespace Alsanor.Hex4
{
    public class TrackGachaSignal : strange.extensions.signal.impl.Signal<TrackGacha.TrackGachaData>{}


    public class TrackGacha : TrackBase
    {
        [Inject]
        public TrackGachaData trackGachaData { get; set; }
        
        public override void Execute()
        {
            TrackingCall t = new TrackingCall { id = TrackingCallId.Gacha };
            // The payload is attached by reference before the Fill steps run. Fields the caller
            // leaves unset keep their default values, 0 or null.
            t.trackGachaData = trackGachaData;
            
            FillUserData(t);
            FillLevelData(t);
            trackingService.Track(t);
            
            
        }

        /// <summary>
        /// Plain data holder that the signal dispatcher builds and injects. Nothing in this command
        /// reads or checks its fields.
        /// </summary>
        public class TrackGachaData
        {
            public string gachaType { get; set; }

            public int price { get; set; }

            public int itemNum { get; set; }
            
            public string itemName { get; set; }
            
            public int gatchProgess { get; set; }
            
            public string themeName { get; set; }
            
            public int itemType { get; set; }
            
            public string wSource { get; set; }

            public int rareStatus { get; set; }

            public int gachaTicketNum { get; set; }


        }
    }
}
