/*
 * Reports a hard-currency transaction. It wraps the injected TransactionData in a
 * HardCurrencyTransaction TrackingCall, adds user, level and round data through TrackBase's fill
 * helpers, and sends the call to the tracking service.
 */
namespace Alsanor.Hex4
{
    public class TrackCurrencyTransaction : TrackBase
    {
        [Inject]
        public TransactionData transactionData { get; set; }

        public override void Execute()
        {
            TrackingCall t = new TrackingCall { id = TrackingCallId.HardCurrencyTransaction };
            t.transactionData = transactionData;

            FillUserData(t);
            FillLevelData(t);
            // the round's purchases and objectives go with it
            FillRoundStats(t);
            trackingService.Track(t);
        }

        public class TransactionData
        {
            public string type { get; set; }

            public string item { get; set; }

            public int amountBought { get; set; }

            public int amountSpent { get; set; }

            public int amountBeforeBuying { get; set; }
        }
    }
}
