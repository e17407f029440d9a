/*
 * Drives the top-of-screen HUD, showing coins, currency, lives or energy, and a countdown to the
 * next energy point. WireUp subscribes to the app-UI refresh signal and the per-frame tick, and
 * TearDown removes the same handlers. RefreshView snaps the displayed coin and currency values to
 * the user's current ones. OnUpdate then counts those values toward later changes in steps and
 * redraws the timer about every 0.2 seconds. Each purchase button sets a completion handler on its
 * purchase environment before dispatching the screen event that opens the shop.
 */
using Alsanor.ThreadSafe;
using System;

namespace Alsanor.Hex4
{
    public class AppHUDMediator : ManagedMediator<IAppHUDView>
    {
        [Inject] public IUser user { get; set; }
        [Inject] public ISettings settings { get; set; }
        [Inject] public UpdateAppUISignal updateAppUI { get; set; }
        [Inject] public ITickService tickService { get; set; }
        [Inject] public IBuyLivesEnvironment buyLivesEnvironment { get; set; }
        [Inject] public IBuyEnergyEnvironment buyEnergyEnvironment { get; set; }
        [Inject] public IBuyCoinEnvironment buyCoinEnvironment { get; set; }
        [Inject] public IBuyCurrencyEnvironment buyCurrencyEnvironment { get; set; }
        [Inject] public IEnergy energy {get;set;}
        [Inject] public IMFS mfs { get; set; }
        [Inject] public ICharacterInfoList characterInfoList { get; set; }
        [Inject] public IActivityConfig activity { get; set;}

        private const float UPDATE_INTERVAL = 0.2f;
        private float _timeElapse = 0f;

        /// <summary>
        /// Values currently drawn on the HUD; CheckCoinCurrency moves them toward user.showCoin and
        /// user.showCurrency.
        /// </summary>
        int lastCoin = 0;
        int lastCurrency = 0;
        /// <summary>
        /// Amount added per animation step; zero means no count is running and a new step must be
        /// computed.
        /// </summary>
        int coinStep = 0;
        int currencyStep = 0;
        /// <summary>
        /// Frame counter cycling 5 down to 0; the coin check runs when it is even, so on every
        /// second frame.
        /// </summary>
        int checkInterval = 1;

        public AppHUDMediator() : base() {}

		/// <summary>
		/// Purchase buttons act only while the HUD is fully visible, not while it sits in the
		/// background.
		/// </summary>
		private bool _acceptsInput { get { return _viewState == UIFlow.ViewState.Visible; } }

		protected override void WireUp()
		{
            updateAppUI.AddListener(Refresh);
            tickService.onFrameUpdate += OnUpdate;

            // TearDown reads the same setting to pick the handler to remove, so it must not change
            // while the view is wired.
            if(settings.useEnergySystem){
                view.onAddEnergy += OnAddEnergy;
            }else{
			    view.onAddEnergy += OnAddLives;
            }
			view.onAddCurrency += OnAddCurrency;
			view.onAddCoin += OnAddCoin;
			view.onSetting += OnSetting;
			view.onStartTestLevel += OnStartTestLevel;
		}

		protected override void TearDown()
		{
            updateAppUI.RemoveListener(Refresh);
            tickService.onFrameUpdate -= OnUpdate;

			if(settings.useEnergySystem){
                view.onAddEnergy -= OnAddEnergy;
            }else{
			    view.onAddEnergy -= OnAddLives;
            }
			view.onAddCurrency -= OnAddCurrency;
			view.onAddCoin -= OnAddCoin;
			view.onSetting -= OnSetting;
			view.onStartTestLevel -= OnStartTestLevel;
		}

		private void OnStartTestLevel()
		{
			managedViewEvent.Dispatch ("!StartLevel");
		}

		protected override void OnHide()
		{
			// Hides the active view object and then dispatches worldMapDragSignal.
			WireableView  _view= _managedView.currentView as WireableView;
			_view.gameObject.SetActive (false);
			worldMapDragSignal.Dispatch ();
		}

		private void OnSetting()
		{
			audioService.Play(AudioId.NeutralButton, true);
			managedViewEvent.Dispatch(_screenId + "!ShowSettings");
		}

		public override void RefreshView()
		{
			// While a loading screen exists the HUD is hidden and nothing else is refreshed.
			if (LoadingHandler.CurrentInstance != null) {
				view.HideWhenLoading ();
				return;
			}
			view.ShowSetting(uiFlow.screenStack.Contains("WorldMap"));
			view.ShowAfterLoading();

            // Resetting the drawn values here makes the HUD show the current totals at once
            // instead of counting up to them.
            lastCoin = user.showCoin;
            lastCurrency = user.showCurrency;
            coinStep = 0;

			view.currencyText = user.showCurrency.ToString("n0");
			view.coinText = user.showCoin.ToString("n0");

			view.SetActivity (activity);
			
			Refresh();
		}

        private void Refresh()
        {
            view.lives = user.lives;

            // Seconds until the next energy point, from the user's epoch timestamp; it is zero or
            // negative once that time has passed.
            int secondTillNextEnergy = user.nextEnergyAt - Time.EpochTime();
            TimeSpan time = TimeSpan.FromSeconds ((double)secondTillNextEnergy);

			// Only minutes and seconds are shown, with seconds padded, e.g. 75 s gives "1:15" and
			// 65 s gives "1:05"; full energy or an elapsed timer shows the localized "full" text.
			if (user.energy < energy.maxEnergy && time.TotalSeconds > 0) {
				view.nextLiveAtText = time.Minutes + ":" + (time.Seconds < 10 ? "0" : string.Empty ) + "" + time.Seconds; 
			}else{
				view.nextLiveAtText = localizationService.GetText("ui_apphud_lives_full");
			}
			view.energy = localizationService.GetText("ui_energy_prefix",user.energy);

			view.SetUseEnergy(settings.useEnergySystem);

			view.RefreshLabel();
        }

        private void OnUpdate(float deltaTime)
        {
            if (_viewState == UIFlow.ViewState.Visible || _viewState == UIFlow.ViewState.Background)
            {
                // Starting from 1, successive frames give 0, 5, 4, 3, 2, 1, 0, so the check runs
                // on 0, 4, 2, 0, and so on.
                checkInterval--;
                if (checkInterval < 0)
                {
                    checkInterval = 5;
                }
                if (checkInterval % 2 == 0)
                {
                    CheckCoinCurrency();
                }
                _timeElapse += deltaTime;
                if (_timeElapse > UPDATE_INTERVAL)
                {
                    Refresh();
                    _timeElapse = 0;
                }
            }
        }

        private void CheckCoinCurrency()
        {
            if (user.showCoin != lastCoin)
            {
                // The step is recomputed when none is running or when the target moved the other
                // way past the drawn value, e.g. 100 to 400 gives a step of 20.
                if ((coinStep == 0) || (coinStep < 0 && user.showCoin > lastCoin) || (coinStep > 0 && user.showCoin < lastCoin))
                {
                    coinStep = (user.showCoin - lastCoin) / 15;
                }
                // The last step snaps to the target. With a step of 20, fourteen steps reach 380
                // and the fifteenth sets 400. A gap under 15 gives a step of 0 and snaps at once.
                if (coinStep == 0 || Math.Abs(user.showCoin - lastCoin) <= Math.Abs(coinStep))
                {
                    coinStep = 0;
                    lastCoin = user.showCoin;
                }
                else
                {
                    lastCoin += coinStep;
                }
                view.RefreshCoin(lastCoin);
            }
            
            if (user.showCurrency != lastCurrency)
            {
                if ((currencyStep == 0) || (currencyStep < 0 && user.showCurrency > lastCurrency) || (currencyStep > 0 && user.showCurrency < lastCurrency))
                {
                    currencyStep = (user.showCurrency - lastCurrency) / 15;
                }
                if (currencyStep == 0 || Math.Abs(user.showCurrency - lastCurrency) <= Math.Abs(currencyStep))
                {
                    currencyStep = 0;
                    lastCurrency = user.showCurrency;
                }
                else
                {
                    lastCurrency += currencyStep;
                }
                view.RefreshCurrency(lastCurrency);
            }
        }

        private void OnAddLives()
		{
			if (_acceptsInput)
			{
				audioService.Play(AudioId.NeutralButtonReal, true);
				// After buying lives, control returns to the event world map if it is on the
				// screen stack, otherwise to the world map.
				buyLivesEnvironment.completeHandler = () => { 
					if(uiFlow.screenStack.Contains("EventWorldMap")){
						managedViewEvent.Dispatch("!ShowEventWorldMap");
					}else{
						managedViewEvent.Dispatch("!ShowWorldMap");
					}
				};
				managedViewEvent.Dispatch("!AddLives");
			}
		}

        private void OnAddEnergy(){
            if (_acceptsInput)
            {
                TrackPayment.currentReason = "lives";
                buyEnergyEnvironment.completeHandler = () => { 
                    if(uiFlow.screenStack.Contains("EventWorldMap")){
                        managedViewEvent.Dispatch("!ShowEventWorldMap");
                    }else{
                        managedViewEvent.Dispatch("!ShowWorldMap");
                    }
                };
                managedViewEvent.Dispatch("!AddEnergy");
            }
        }

		private void OnAddCurrency()
		{
			if (_acceptsInput)
			{
				TrackPayment.currentReason = "map";
				// Clears any handler left by an earlier currency purchase, so none runs for this
				// one.
				buyCurrencyEnvironment.completeHandler = null;
				managedViewEvent.Dispatch("!AddCurrency");
			}
		}

		private void OnAddCoin()
		{
			if (_acceptsInput)
			{
                TrackPayment.currentReason = "coins";
                buyCoinEnvironment.completeHandler = null;
				buyCoinEnvironment.completeHandler = () => { 
					if(uiFlow.screenStack.Contains("EventWorldMap")){
						managedViewEvent.Dispatch("!ShowEventWorldMap");
					}else{
						managedViewEvent.Dispatch("!ShowWorldMap");
					}
				};
				managedViewEvent.Dispatch("!AddCoin");
			}
		}
	}
}
