/*
 * Presents the purchase popup for the single boost described by the injected IBoostPurchase,
 * copying its skill's localized texts, prices, discount and position into the view. While the
 * popup is open the boost button's discount badge is hidden, and closing the popup or completing a
 * purchase shows it again. A purchase installs a completion handler on the buy-boosts environment
 * before dispatching the buy. That handler refreshes the boost UI, returns to the game and shows
 * the boost bubble after a short delay.
 */
using Alsanor.Strange.Mediators;

namespace Alsanor.Hex4
{
public class BoostPurchaseMediator : ManagedMediator<IBoostPurchaseView>
{
	#region signals

	[Inject] public IUser user { set; get; }
	[Inject] public IBoostPurchase boostPurchase { set; get; }
	[Inject] public BuyBoostsSignal buyBoost{ set; get; }
	[Inject] public ResumeGameSafelySignal resumeGameSafely { set; get; }
	[Inject] public DelayedExecutionSignal delayedExecution{set;get;}
	[Inject] public UpdateBoostsUISignal updateBoostsUI{set;get;}
	[Inject] public ShowBoostBubbleSignal showBoostBubble{set;get;}
	[Inject] public ShowBoostButtonDiscountSignal showBoostDiscount { set; get; }
	[Inject] public IBuyBoostsEnvironment buyBoostsEnvironment{set;get;}
	[Inject] public UpdateAppUISignal updateAppUI{set;get;}
	[Inject] public IBuyCurrencyEnvironment buyCurrencyEnvironment{set;get;}

	#endregion

	private BoostData _boost;

	public BoostPurchaseMediator ()
	{
	}

	protected override void WireUp ()
	{
		updateAppUI.AddListener(SyncCoinCurrency);
		view.onClose += OnClose;
		view.onPurchase += OnPurchase;
		view.onAddCurrency += OnAddCurrency;
	}

	protected override void TearDown ()
	{
		updateAppUI.RemoveListener(SyncCoinCurrency);
		view.onClose -= OnClose;
		view.onPurchase -= OnPurchase;
		view.onAddCurrency -= OnAddCurrency;
	}

	public override void RefreshView ()
	{
		var type = boostPurchase.type;
		view.captionText = localizationService.GetText("boosts_description_" + type);
		view.titleText = localizationService.GetText("boosts_buy_title_" + type);
		// The info icon index is zero-based, so a boost type whose numeric value is 1 maps to
		// index 0.
		view.infoIconIndex = (int)type - 1;
		view.SetPos(boostPurchase.x,boostPurchase.y);
		view.iconName = boostPurchase.skill.icon;
		// The localized detail is written back onto the skill object, so the skill carries the
		// translated text after this call.
		boostPurchase.skill.detail = localizationService.GetText(boostPurchase.skill.detailKey);
		view.itemDescr = boostPurchase.skill.detail;
		view.itemName = boostPurchase.skill.name;
		view.price1 = boostPurchase.skill.cost_1.ToString();
		view.showDiscount = boostPurchase.skill.IsDiscount && boostPurchase.skill.discount_rate>0;
		// A discount_rate of 20 gives "20%OFF"; the badge itself shows only when IsDiscount is set
		// and the rate is above zero.
		view.discountRate = boostPurchase.skill.discount_rate+"%OFF";
		view.price3 = boostPurchase.skill.cost_3.ToString();
		UpdateTimer();
		showBoostDiscount.Dispatch(false, boostPurchase.skill.id);
	}

	void SyncCoinCurrency()
	{
	}

	void OnAddCurrency ()
	{
		TrackPayment.currentReason = "level_boosts"; 
		// With the handler cleared, PurchaseInProgressMediator runs no follow-up callback when a
		// currency purchase started from here finishes.
		buyCurrencyEnvironment.completeHandler =null;
		managedViewEvent.Dispatch("!AddCurrency");
	}


	void OnClose ()
	{
		var resume = resumeGameSafely;
		// Resuming gameplay is deferred by 0.2, while the screen event that returns to the game is
		// dispatched right away.
		delayedExecution.Dispatch(0.2f, resume.Dispatch);
		managedViewEvent.Dispatch("!BackToGame");
		showBoostDiscount.Dispatch(true, boostPurchase.skill.id);
	}

	void OnPurchase (int num)
	{
		// Values and signals are copied to locals so that OnComplete uses them as they were when
		// the purchase started.
		var type = boostPurchase.type;
		var skill = boostPurchase.skill;
		var boostUpdater = updateBoostsUI;
		var reactivate = managedViewEvent;
		var boostDispatcher = delayedExecution;

		void OnComplete()
		{
			boostUpdater.Dispatch(type);
			reactivate.Dispatch("!BackToGame");
			boostDispatcher.Dispatch(0.2f, () =>
			{
				showBoostBubble.Dispatch(true, type, skill);
			});
			showBoostDiscount.Dispatch(true, boostPurchase.skill.id);
		}
		

		// The handler is set before the buy is dispatched, so it is already in place even if the
		// purchase completes during that call.
		buyBoostsEnvironment.completeHandler = OnComplete;
		buyBoost.Dispatch(num, true);
	}

	void UpdateTimer (float delta = 0)
	{
		if(_viewState != UIFlow.ViewState.Visible)
			return;
	}
}
}
