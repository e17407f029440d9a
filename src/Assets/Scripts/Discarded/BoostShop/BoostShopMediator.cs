/*
 * Connects the boost-shop view to the purchase and ask-for-help flows. WireUp subscribes three
 * view events and the per-frame tick, and TearDown removes the same four handlers, so the two
 * lists must stay paired. A purchase fills shared injected objects and then fires the buy signal.
 * Asking for help branches on the whitelist and the Facebook login state. Each branch fills either
 * the mfs request or the shared confirm context, then dispatches a named view event.
 */
using System;
using System.Collections.Generic;
using Alsanor.ThreadSafe;

namespace Alsanor.Hex4
{
    public class BoostShopMediator : ManagedMediator<IBoostShopView>
    {
        [Inject]
        public IBoostsConfig boostsConfig { get; set; }
        [Inject]
        public BuyBoostsSignal buyBoost { get; set; }
        [Inject]
        public IBoostPurchase boostPurchase { get; set; }
        [Inject]
        public IBuyBoostsEnvironment buyBoostsEnvironment { get; set; }
        [Inject]
        public ITickService tickService { get; set; }
        [Inject]
        public IUser user { get; set; }
        [Inject]
        public IMFS mfs { get; set; }
        [Inject]
        public IFacebookService facebook { get; set; }
        [Inject]
        public ICommonConfirm commonConfirmContext { get; set; }
        [Inject]
        public ISettings settings { get; set; }

        protected override void WireUp()
        {
            view.onClose += OnClose;
            view.onPurchase += OnPurchase;
            view.onAskForHelp += OnAskForHelp;
            tickService.onFrameUpdate += FrameUpdate;
        }
        protected override void TearDown()
        {
            view.onClose -= OnClose;
            view.onPurchase -= OnPurchase;
            view.onAskForHelp -= OnAskForHelp;
            tickService.onFrameUpdate -= FrameUpdate;
        }

        private void OnPurchase(BoostType type)
        {
	        // The lambda captures this local reference, so the success event is dispatched on this
	        // signal whenever the purchase later completes.
	        var dispatcher = managedViewEvent;
	        buyBoostsEnvironment.completeHandler = () => { dispatcher.Dispatch("!BoostPurchaseSuccessful"); };
            // The completion handler and the type go onto the shared objects before
            // buyBoost.Dispatch, so whatever handles that signal finds them already set.
            boostPurchase.type = type;
            buyBoost.Dispatch(1, true);
        }

	    private void OnAskForHelp(BoostType type)
	    {
		    // There are three outcomes. Whitelisted and logged in dispatches !AskFriends.
		    // Whitelisted but logged out shows the login notice. Not whitelisted shows the
		    // unavailable tip.
		    if (settings.IsInWhiteList())
		    {
			    if (facebook.state == FacebookState.LoggedIn)
			    {
				    mfs.type = "ask_for_boost_speedup";
				    mfs.includeUsersPlayingGame = true;
				    // The boost type is sent as its enum member name through ToString.
				    mfs.parameters = new Dictionary<string, object>()
				    {
					    {"boost_type", type.ToString()}
				    };

				    managedViewEvent.Dispatch("!AskFriends");
			    }
			    else
			    {
				    commonConfirmContext.descLabel = localizationService.GetText("fb_login_notice");
				    commonConfirmContext.icon = "common_icon_error";
				    commonConfirmContext.state = 7;
				    // The empty callback means confirming this dialog triggers nothing further.
				    commonConfirmContext.callback = () => { };

				    managedViewEvent.Dispatch("!ShowCommonView");
			    }
		    }
		    else
		    {
				String desc = localizationService.GetText("common_tips_facebook_unavaliable");
				commonConfirmContext.descLabel = desc;
				// No icon or callback is set here, so those fields keep whatever values the shared
				// context last held.
				commonConfirmContext.state = 5;
				managedViewEvent.Dispatch("!ShowCommonView");
		    }
	    }

        protected override void OnShow()
        {
            view.title = localizationService.GetText("ui_boostshop_title");

            var boostVOs = new List<BoostVO>();
            string askText = localizationService.GetText("ui_boostshop_ask_for_help");


            // The title is assigned before the base show logic runs.
            base.OnShow();
        }

        private void OnClose()
        {
            // The button sound plays before the close event is dispatched.
            audioService.Play(AudioId.NeutralButton);
            managedViewEvent.Dispatch("!Close");
        }

        private void FrameUpdate(float delta)
        {
            if (_viewState == UIFlow.ViewState.Visible)
            {
                int curTime = Alsanor.ThreadSafe.Time.EpochTime();
            }
        }
    }
}
