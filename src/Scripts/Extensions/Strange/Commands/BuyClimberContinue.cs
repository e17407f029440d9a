/*
 * Spends currency on a climber continue. If the user can pay the discounted or regular price, the
 * cost is deducted and synced, finished climbers are cleared and a life may be added. The revive
 * count is then raised, the user is saved, the purchase is tracked and game music fades back in.
 * If the user cannot pay and purchasing was requested, the out-of-currency view opens, with this
 * command's own signal stored as the purchase completion handler.
 */
using System.Collections.Generic;
namespace Alsanor.Hex4
{
	public class BuyClimberContinueSignal : strange.extensions.signal.impl.Signal<bool>
	{
		
	}

	public class BuyClimberContinue : strange.extensions.command.impl.Command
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
		public AddLifeSignal addLife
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
		public BuyClimberContinueSignal buyClimberContinue
		{
			get;
			set;
		}
		
		[Inject]
		public BuyClimberContinueOKSignal buyClimberContinueOK
		{
			get;
			set;
		}
		
		[Inject]
		public ClearFinishedClimbersSignal clearFinishedClimbers
		{
			get;
			set;
		}
		
		[Inject]
		public IBoostsConfig boostsConfig
		{
			set;
			get;
		}
		
		[Inject]
		public Pitaya.Services.IPitayaService pitaya
		{
			set;
			get;
		}
		
		[Inject]
		public ILevelList levelList
		{
			set;
			get;
		}
		
		[Inject]
		public IActivityConfig activityConfig
		{
			set;
			get;
		}
		
		[Inject]
		public IAudioService audioService
		{
			set;
			get;
		}
		
		override public void Execute()
		{
			// discountRevive picks between the two configured prices, and the same value is both
			// charged and passed to tracking.
			int requiredPrice = activityConfig.discountRevive ? boostsConfig.climberDiscountContinuePrice : boostsConfig.climberContinuePrice;
			// Paying exactly the price is allowed. With too little currency and
			// startPurchaseOnOutOfCurrency false, the command does nothing at all.
			if (user.currency >= requiredPrice)
            {
				pitaya.syncEcnomicLaw(user.HandleCurrency(-requiredPrice), "Climber");
				clearFinishedClimbers.Dispatch(true);
				
				// A life is granted only when the energy system is off.
				if (!settings.useEnergySystem)
				{
					addLife.Dispatch();
				}
				// reviveTimes is shared with BuyExtraMoves, which reads it to choose its package
				// tier and to decide whether its purchase is free.
				user.reviveTimes += 1;
				saveUser.Dispatch(true);
                TrackBuyClimberContinue (requiredPrice);
				
				buyClimberContinueOK.Dispatch();
				// In an event map, eventReplaceMusic selects the Chrismas_Game stream. Every other
				// case fades in the Game stream.
				if (ModelInstance.Instance.levelListService.isInEventMap)
				{
					if (activityConfig.eventReplaceMusic)
					{
						audioService.FadeIn(MusicStreamId.Chrismas_Game, 0.0f);
					}
					else
					{
						audioService.FadeIn(MusicStreamId.Game, 0.0f);
					}
				}
				else
				{
					audioService.FadeIn(MusicStreamId.Game, 0.0f);
				}
			}
			else
			{
				if (startPurchaseOnOutOfCurrency) {

					// Dispatch takes a bool, so the completion handler's result is fed back into
					// this signal and the command can run again after currency is bought.
					buyCurrencyEnvironment.completeHandler = buyClimberContinue.Dispatch;
					managedViewEvent.Dispatch("!OutOfCurrency");
				}
			}
		}
		
		void TrackBuyClimberContinue (int price)
		{
			// The log always records one continue. The price appears only in the transaction
			// record below.
			pitaya.pushLog(new Dictionary<string, string>{{"type", "climber_continue"}, {"amount", 1.ToString()}});
            // The first continue in a round creates the counter at 0, so the increment below
            // yields 1.
            if (!roundStats.itemsBought.ContainsKey("climber_continue"))
            {
                roundStats.itemsBought["climber_continue"] = 0;
            }
            roundStats.itemsBought["climber_continue"]++;
			
			var trackInfo = new TrackCurrencyTransaction.TransactionData();
			trackInfo.type = "post_boost";
			trackInfo.item = "climber_continue";
			trackInfo.amountBought = 1;
			trackInfo.amountSpent = price;
			trackInfo.amountBeforeBuying = 0;
			trackCurrencyTransaction.Dispatch(trackInfo);
		}		
	}
}
