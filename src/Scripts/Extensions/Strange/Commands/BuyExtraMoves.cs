/*
 * Sells extra moves for a level in price tiers. The tier comes from how many times moves were
 * already bought this round, adjusted by the user's revive count. The first revive is free, and
 * later ones charge currency and are tracked. A purchase adds moves and package boosts, may add a
 * life, and saves the user. It also raises both counters and restarts game music. With too little
 * currency it opens either the out-of-currency view or the ask-for-extra-moves view.
 */
namespace Alsanor.Hex4
{
	public class BuyExtraMovesSignal : strange.extensions.signal.impl.Signal<bool>
	{
		
	}

	public class BuyExtraMoves : strange.extensions.command.impl.Command
	{
		[Inject]
		public bool startPurchaseOnOutOfCurrency
		{
			set;
			get;
		}
		
		[Inject]
		public IBoostsConfig boostsConfig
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
		public AddMovesSignal addMoves
		{
			set;
			get;
		}
		
		[Inject]
		public ClearFinishedClimbersSignal clearFinishedClimbers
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
		public BuyExtraMovesSignal buyExtraMoves
		{
			get;
			set;
		}
		
		[Inject]
		public UpdateBoostsUISignal updateBoostsUI
		{
			get;
			set;
		}
		
		[Inject]
		public ISettings settings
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
		public IAudioService audioService
		{
			set;
			get;
		}
		
		[Inject]
		public BuyExtraMovesOKSignal buyExtraMovesOK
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
		public ILevelList levellist
		{
			set;
			get;
		}
		
		override public void Execute()
		{
			// Tier index, clamped at 0. With reviveTimes 0 and extraMovesBought 0 this gives -1,
			// clamped to 0. With 2 and 1 (a climber continue raised reviveTimes without a moves
			// purchase) it gives 1.
			var boughtTimeSameLevel = user.reviveTimes <= roundStats.extraMovesBought? roundStats.extraMovesBought - 1 : roundStats.extraMovesBought;
			boughtTimeSameLevel = System.Math.Max(0, boughtTimeSameLevel);
			PostGamePackage package = null;
			if (activityConfig.discountRevive)
			{
				package = boostsConfig.GetDiscountPackage(boughtTimeSameLevel);
			}
			else
			{
				package = boostsConfig.GetPackage(boughtTimeSameLevel);
			}
			// reviveTimes 0 lets the purchase through even with no currency. That first one is
			// free.
			if (user.currency >= package.price || user.reviveTimes == 0)
            {
				// Only paid purchases deduct currency and are tracked, so the free first one
				// leaves no transaction record.
				if (user.reviveTimes > 0)
				{
					pitaya.syncEcnomicLaw(user.HandleCurrency(-package.price), "ExtraMoves");
					TrackBuyMoves(package);
				}
                // Raised on every purchase, free or paid. From now on this and BuyClimberContinue
                // charge.
                user.reviveTimes += 1;
                addMoves.Dispatch(package.moves);
				clearFinishedClimbers.Dispatch(false);
				// Each boost type listed in the package adds one to the user's count for that type
				// and refreshes that boost's UI.
				foreach(var boostType in package.boosts)
				{
					user.boosts[boostType].amount++;
					this.updateBoostsUI.Dispatch(boostType);
				}
				
				if (!settings.useEnergySystem)
				{
					addLife.Dispatch();
				}
				
				saveUser.Dispatch(true);

				// Raised after the purchase so the next Execute resolves the next price tier.
				roundStats.extraMovesBought += 1;
				
				buyExtraMovesOK.Dispatch();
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
					// The completion handler is a no-op, so finishing a currency purchase does not
					// rerun this command.
					buyCurrencyEnvironment.completeHandler = (bool result) => {};
					managedViewEvent.Dispatch("!OutOfCurrency");
				}
				else
				{
					// Without a purchase request, the player is asked again instead of being sent
					// to buy currency.
					managedViewEvent.Dispatch("!AskForExtraMoves");
				}
			}
		}
		
		/// <summary>
		/// amountBought records the package's move count and amountSpent its price. There is no
		/// prior balance, so amountBeforeBuying is 0.
		/// </summary>
		void TrackBuyMoves(PostGamePackage package)
		{
			if (!roundStats.itemsBought.ContainsKey("extra_moves"))
			{
				roundStats.itemsBought["extra_moves"] = 0;
			}
			roundStats.itemsBought["extra_moves"]++;
			
			var trackInfo = new TrackCurrencyTransaction.TransactionData();
			trackInfo.type = "post_boost";
			trackInfo.item = "extra_moves";
			trackInfo.amountBought = package.moves;
			trackInfo.amountSpent = package.price;
			trackInfo.amountBeforeBuying = 0;
			trackCurrencyTransaction.Dispatch(trackInfo);
		}
	}
}
