/*
 * Exchanges currency for the current coin package. When the user holds at least the package price,
 * the purchase goes through user.HandleCoin and its result is synced. The user is then saved, the
 * app UI refreshed and the purchase tracked. Finally a pending completion handler in the buy-coin
 * environment runs once and is cleared. OnBuyCurrency and BuyCurrency build a purchase
 * confirmation whose callback stores a re-dispatch of BuyCoinSignal as the currency purchase
 * completion handler.
 */
using System.Collections.Generic;
namespace Alsanor.Hex4
{
	public class BuyCoinSignal : strange.extensions.signal.impl.Signal<bool>
	{
	}
	
	public class BuyCoin : strange.extensions.command.impl.Command
	{
		[Inject]
		public bool startPurchaseOnOutOfCurrency
		{
			set;
			get;
		}
		
		[Inject]
		public IUser user
		{
			set;
			get;
		}
		
		[Inject]
		public ICoin Coin
		{
			set;
			get;
		}
		
		[Inject]
		public ISettings settings
		{
			set;
			get;
		}
		
		[Inject]
		public IPricing pricing
		{
			set;
			get;
		}
		
		[Inject]
		public UpdateAppUISignal updateAppUI
		{
			set;
			get;
		}
		
		[Inject]
		public SaveUserSignal saveUser
		{
			set;
			get;
		}
		
		[Inject]
		public IRoundStats roundStats
		{
			set;
			get;
		}
		
		[Inject]
		public TrackCurrencyTransactionSignal trackCurrencyTransaction
		{
			set;
			get;
		}  

		[Inject]
		public ManagedViewEventSignal managedViewEvent
		{
			set;
			get;
		}
		
		[Inject]
		public IBuyCurrencyEnvironment buyCurrencyEnvironment
		{
			get;
			set;
		}
		
		[Inject]
		public BuyCoinSignal buyCoin
		{
			get;
			set;
		}
		
		[Inject]
		public IBuyCoinEnvironment buyCoinEnvironment
		{
			get;
			set;
		}
		
		[Inject]
		public ICommonConfirm commonConfirmContext
		{
			get;
			set;
		}
		
		[Inject]
		public ILocalizationService localizationService
		{
			get;
			set;
		}
		
		[Inject]
		public Pitaya.Services.IPitayaService pitaya
		{
			get;
			set;
		}
		
		override public void Execute()
		{
			CoinPackage package = Coin.currentPackage;
			// When currency is short this branch is skipped and Execute has no other path, so
			// nothing happens.
			if (user.currency >= package.price)
			{
				// Captured before HandleCoin so the tracked amountBeforeBuying is the coin balance
				// before this purchase.
				var previousCoin = user.coin;
				
				pitaya.syncEcnomicLaw(user.HandleCoin(package.price, package.amountGained, package.subGained), "BuyCoin");
				saveUser.Dispatch(false);
				updateAppUI.Dispatch();
                TrackBuyCoin(Coin.currentPackage.amountGained, Coin.currentPackage.price, previousCoin);
                
				// The handler is cleared after it runs, so each assignment fires at most once. A
				// null handler means no caller is waiting.
				if (buyCoinEnvironment.completeHandler != null)
				{
					buyCoinEnvironment.completeHandler.Invoke ();
					buyCoinEnvironment.completeHandler = null;
				}
			}
		}
		
		private void OnBuyCurrency()
		{
			commonConfirmContext.btnLabel = "購入";
			commonConfirmContext.descLabel = "ダイヤが不足しております。\nダイヤを購入に行きますか？";
			commonConfirmContext.titleLabel = string.Empty;
			// The confirm callback only stores the handler. When a currency purchase later
			// completes, BuyCoinSignal is dispatched with its bool result.
			commonConfirmContext.callback = BuyCurrency;
			commonConfirmContext.state = CommonConfirmState.UIStateUsageType.Buy;
			managedViewEvent.Dispatch("!ShowCommonView");
		}
		
		private void BuyCurrency()
		{
			buyCurrencyEnvironment.completeHandler = buyCoin.Dispatch;
		}
		
		void TrackBuyCoin (int amountBought, int amountSpent, int amountBeforeBuying)
		{
			// The log type embeds the bought amount, so a 100-coin package logs type coin_100.
			pitaya.pushLog(new Dictionary<string, string>{{"type", "coin_" + amountBought}, {"amount", 1.ToString()}});
			// The first coin purchase in a round creates the counter at 0, so the increment yields
			// 1.
			if (!roundStats.itemsBought.ContainsKey("coin"))
			{
				roundStats.itemsBought["coin"] = 0;
			}
			roundStats.itemsBought["coin"]++;
			
			var trackInfo = new TrackCurrencyTransaction.TransactionData();
			trackInfo.type = "coin";
			trackInfo.item = "coin";
			trackInfo.amountBought = amountBought;
			trackInfo.amountSpent = amountSpent;
			trackInfo.amountBeforeBuying = amountBeforeBuying;
			trackCurrencyTransaction.Dispatch(trackInfo);
		}
	}
}
