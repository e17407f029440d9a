/*
 * When its signal is dispatched with an id and a name, logs both, copies them into a Funnel
 * tracking call, fills only the user data and sends the call.
 */
namespace Alsanor.Hex4
{
    public class TrackFunnelSignal : strange.extensions.signal.impl.Signal<int, string>
    {
      
    }

    public class TrackFunnel : TrackBase
    {
        [Inject]
        public int id { get; set; }

        [Inject]
        public string name { get; set; }
        
        public override void Execute()
        {
            Log.Info("TRACK FUNNEL : " + id + " / " + name);

            // Unlike most tracking commands, no level data is filled here.
            TrackingCall tc = new TrackingCall { id = TrackingCallId.Funnel };
            tc.funnelId = id;
            tc.funnelName = name;


            FillUserData(tc);
            trackingService.Track(tc);
        }
    }
}
