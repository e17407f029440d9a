/*
 * Mediates the coin purchase popup. RefreshView fills the view with the regular and discount coin
 * package lists from pricing and records which list is active. BuyCoin uses that record to resolve
 * the chosen index. When the player can afford the package, it asks for confirmation through the
 * shared confirm popup; otherwise it offers a way to buy more currency first. Listeners are
 * attached in WireUp and removed again in TearDown.
 */
using UnityEngine;
using UnityEngine.UI;
using Pitaya;
using Pitaya.Services;
using Alsanor.Foundation.Json;
using AnimationOrTween;

namespace Alsanor.Hex4
{
	public class AddCoinMediator : ManagedMediator<IAddCoinView>
	{
		const float UPDATE_INTERVAL = 0.2f;
		float _timeElapse;
		/// <summary>
		/// Set by RefreshView from activity.discountCoin. It decides whether BuyCoin reads the
		/// index from the discount list or the regular list, so it has to match the lists the view
		/// was given.
		/// </summary>
		bool isDiscountCoin;
        #region 注入接口列表
        [Inject]
		public IUser user {get; set;}

		[Inject]
		public ISettings settings {get; set;}

		[Inject]
		public IPricing pricing {get; set;}

		[Inject]
		public IFacebookService facebook {get; set;}

		[Inject]
		public UpdateAppUISignal updateAppUI {get; set;}

        [Inject]
        public IBuyCurrencyEnvironment buyCurrencyEnvironment {get; set;}

		[Inject]
		public BuyCoinSignal buyCoin {get; set;}

		[Inject]
		public IMFS mfs {get; set;}

		[Inject]
		public ICoin Coin {get; set;}

		[Inject]
		public ICommonConfirm commonConfirmContext {get; set;}

		[Inject]
		public IActivityConfig activity {get;set;}
        #endregion
        protected override void WireUp()
		{
			this.updateAppUI.AddListener(RefreshView);
			this.view.onClose += this.Close;
			this.view.onBuyCoin += this.BuyCoin;
			base.WireUp();
		}

        protected override void OnEsc()
        {
            base.OnEsc();
            this.Close();
        }


		protected override void TearDown()
		{
            this.updateAppUI.RemoveListener(RefreshView);
			this.view.onClose -= this.Close;
			this.view.onBuyCoin -= this.BuyCoin;
			base.TearDown();
		}
		
		/// <summary>
		/// index is a position in whichever list isDiscountCoin selects. The package is stored on
		/// the shared Coin.currentPackage before any popup opens.
		/// </summary>
		void BuyCoin(int index)
		{
			if(isDiscountCoin)
			{
				Coin.currentPackage = pricing.discountCoinPackages[index];
			}else{
				Coin.currentPackage = pricing.coinPackages[index];
			}

            // Affordability check. For example, currency 50 against price 30 shows a yes/no
            // confirm whose callback dispatches buyCoin. Currency 20 against price 30 takes the
            // else branch instead.
            if(user.currency >= Coin.currentPackage.price)
            {
					commonConfirmContext.btnLabel = this.localizationService.GetText("code_yes");
					commonConfirmContext.cancleBtnLabel = this.localizationService.GetText("code_no");
					// The description shows the price and the total coins gained, which is
					// amountGained plus subGained.
					commonConfirmContext.descLabel = this.localizationService.GetText("code_buycoin_text",Coin.currentPackage.price, (Coin.currentPackage.amountGained+Coin.currentPackage.subGained));
					commonConfirmContext.titleLabel = string.Empty;
					commonConfirmContext.callback = delegate{
						buyCoin.Dispatch(true);
					};
					commonConfirmContext.state = 0;
					this.managedViewEvent.Dispatch("!ShowCommonView");

			}else{
				// Not enough currency: a state 2 popup opens. Its callback registers a completion
				// handler that calls BuyCoin again with the same index, then opens the currency
				// purchase flow.
				commonConfirmContext.descLabel = this.localizationService.GetText("code_noenough_dia");
				commonConfirmContext.icon = "hud_d_icon";
				commonConfirmContext.num = 0;
				commonConfirmContext.state = 2;
				commonConfirmContext.callback = delegate{
                    buyCurrencyEnvironment.completeHandler = (bool A_1) => {
                        this.BuyCoin(index);
                    };
					managedViewEvent.Dispatch("!AddCurrency");
				};
				this.managedViewEvent.Dispatch("!ShowCommonView");
			}
		}
		
		public override void RefreshView()
		{
			this.view.addMore = this.localizationService.GetText("ui_anything_more");
            this.view.addNoMore = this.localizationService.GetText("ui_addcoin_no_more");

			// The flag is updated before the view rebuilds, so later BuyCoin indices resolve
			// against the same list the view shows.
			this.isDiscountCoin = this.activity.discountCoin;
			this.view.UpdateCoinPackages(this.pricing.coinPackages, this.pricing.discountCoinPackages, this.localizationService, this.activity.discountCoin);
		}

		void OnBuyCoin()
		{
		}

		void Close()
		{
            audioService.Play(AudioId.NeutralButton, true);
			this.managedViewEvent.Dispatch(_screenId + "!Close");
		}
	}
}
