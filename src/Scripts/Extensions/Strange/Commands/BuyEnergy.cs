/*
 * Exchanges currency for the current energy package. When the user can pay, currency is deducted
 * and synced, energy is added, and the user is saved. The UI is then refreshed, the purchase
 * tracked, and any pending energy completion handler runs once. When the user cannot pay, it
 * either asks to buy currency through the shared confirm dialog, whose callback arranges for
 * BuyEnergySignal to be re-dispatched after the currency purchase, or opens the add-energy view.
 */
using System.Collections.Generic;
namespace Alsanor.Hex4
{
	public class BuyEnergy : strange.extensions.command.impl.Command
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
		public IEnergy energy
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
		public BuyEnergySignal buyEnergy
		{
			get;
			set;
		}
		
		[Inject]
		public IBuyEnergyEnvironment buyEnergyEnvironment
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
			if (user.currency >= energy.currentPackage.price)
            {
				// Read before energy is added so the tracked amountBeforeBuying is the balance
				// before this purchase.
				var previousEnergy = user.energy;

				// HandleCurrency receives a negative amount to deduct. The energy gain is applied
				// separately on the next line.
				pitaya.syncEcnomicLaw(user.HandleCurrency(-energy.currentPackage.price), "BuyEnergy");
				user.energy += energy.currentPackage.amountGained;
				saveUser.Dispatch(false);
				updateAppUI.Dispatch();
                TrackBuyEnergy (energy.currentPackage.amountGained, energy.currentPackage.price, previousEnergy);
                
				// Clearing after invoking means each assigned handler fires at most once. A null
				// handler means no caller is waiting.
				if (buyEnergyEnvironment.completeHandler != null)
				{
					buyEnergyEnvironment.completeHandler.Invoke ();
					buyEnergyEnvironment.completeHandler = null;
				}
			}
			else
			{
				// startPurchaseOnOutOfCurrency chooses between offering a currency purchase and
				// opening the "!AddEnergy" view.
				if (startPurchaseOnOutOfCurrency) {
					OnBuyCurrency ();
				}
				else
				{
					managedViewEvent.Dispatch("!AddEnergy");
				}
			}
		}

		private void OnBuyCurrency()
		{
			commonConfirmContext.btnLabel = "購入";
			commonConfirmContext.descLabel = "ダイヤが不足しております。\nダイヤを購入に行きますか？";
			commonConfirmContext.titleLabel = string.Empty;
			// BuyCurrency only stores the handler. A completed currency purchase then dispatches
			// BuyEnergySignal with its bool result, which runs this command again.
			commonConfirmContext.callback = BuyCurrency;
			commonConfirmContext.state = CommonConfirmState.UIStateUsageType.Buy;
			managedViewEvent.Dispatch("!ShowCommonView");
		}

		private void BuyCurrency()
		{
			buyCurrencyEnvironment.completeHandler = buyEnergy.Dispatch;
		}
		
		void TrackBuyEnergy (int amountBought, int amountSpent, int amountBeforeBuying)
		{
			// The log type embeds the bought amount, so a package of 5 logs buy_energy_5.
			pitaya.pushLog(new Dictionary<string, string>{{"type", "buy_energy_" + amountBought}, {"amount", 1.ToString()}});
            if (!roundStats.itemsBought.ContainsKey("energy"))
            {
                roundStats.itemsBought["energy"] = 0;
            }
            roundStats.itemsBought["energy"]++;
			
			var trackInfo = new TrackCurrencyTransaction.TransactionData();
			trackInfo.type = "energy";
			trackInfo.item = "energy";
			trackInfo.amountBought = amountBought;
			trackInfo.amountSpent = amountSpent;
			trackInfo.amountBeforeBuying = amountBeforeBuying;
			trackCurrencyTransaction.Dispatch(trackInfo);
		}
	}
}
