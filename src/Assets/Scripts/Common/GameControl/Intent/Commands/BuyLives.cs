/*
 * Refills lives in exchange for premium currency, or opens a screen when the user cannot pay. On
 * success it charges the price through the user's currency handling, synced to Pitaya, sets lives
 * to the maximum, saves and refreshes the UI. It then counts and reports the purchase as a
 * currency transaction. The injected bool decides the follow-up: a lives-added or out-of-currency
 * view event when true, otherwise the lives environment's completion handler on success or the
 * add-lives screen when the user cannot pay.
 */
using strange.extensions.command.impl;
using Pitaya.Services;

namespace Alsanor.Hex4
{
    public class BuyLivesSignal : strange.extensions.signal.impl.Signal<bool>
    {}

    public class BuyLives : Command
    {
        [Inject]
        public bool startPurchaseOnOutOfCurrency { get; set; }

        [Inject]
        public IUser user { get; set; }

        [Inject]
        public ISettings settings { get; set; }

        [Inject]
        public IPricing pricing { get; set; }

        [Inject]
        public UpdateAppUISignal updateAppUI { get; set; }

        [Inject]
        public SaveUserSignal saveUser { get; set; }

        [Inject]
        public IRoundStats roundStats { get; set; }

        [Inject]
        public TrackCurrencyTransactionSignal trackCurrencyTransaction { get; set; }

        [Inject]
        public ManagedViewEventSignal managedViewEvent { get; set; }

        [Inject]
        public IBuyCurrencyEnvironment buyCurrencyEnvironment { get; set; }

        [Inject]
        public IBuyLivesEnvironment buyLivesEnvironment { get; set; }

        [Inject]
        public BuyLivesSignal buyLives { get; set; }
        
        [Inject]
        public IPitayaService pitaya { get; set; }

        public override void Execute()
        {
            if (user.currency >= pricing.refillLivesPrice)
            {
                // Read before lives are overwritten on the next lines, because the tracking record
                // needs the old value.
                int livesBeforeBuying = user.lives;
                // The price is passed as a negative amount to HandleCurrency, and its result goes
                // to Pitaya under the BuyLives label.
                pitaya.syncEcnomicLaw(user.HandleCurrency(-pricing.refillLivesPrice, false), "BuyLives",null);
                user.lives = settings.maxLives;
                saveUser.Dispatch(true);
                updateAppUI.Dispatch();
                TrackBuyLive(livesBeforeBuying);
                if (startPurchaseOnOutOfCurrency)
                {
                    managedViewEvent.Dispatch("!LivesAdded");
                }
                else if (buyLivesEnvironment.completeHandler != null)
                {
                    buyLivesEnvironment.completeHandler();
                }
            }
            else if (startPurchaseOnOutOfCurrency)
            {
                // Sets this signal's Dispatch as the currency-purchase completion handler, so
                // finishing a currency purchase can dispatch BuyLivesSignal again and retry this
                // command.
                var dispatcher = buyLives;
                buyCurrencyEnvironment.completeHandler = dispatcher.Dispatch;
                managedViewEvent.Dispatch("!OutOfCurrency");
            }
            else
            {
                managedViewEvent.Dispatch("!AddLives");
            }
        }

        private void TrackBuyLive(int livesBeforeBuying)
        {
            if (!roundStats.itemsBought.ContainsKey("lives"))
            {
                roundStats.itemsBought["lives"] = 0;
            }

            // The counter is created as 0 when missing and then incremented, so the first purchase
            // in a round records 1.
            roundStats.itemsBought["lives"]++;

            var transaction = new TrackCurrencyTransaction.TransactionData()
            {
                type = "lives",
                item = "lives",
                amountBought = (int) (settings.maxLives - livesBeforeBuying),
                amountSpent = (int) pricing.refillLivesPrice,
                amountBeforeBuying = livesBeforeBuying
            };

            trackCurrencyTransaction.Dispatch(transaction);
        }
    }
}
