/*
 * Drives the out-of-lives dialog. It fills the view with localized texts, the refill price and a
 * countdown to the next life. It turns the view's cancel, buy and ask-friends clicks into signals
 * or screen events. WireUp and TearDown attach and detach the same five handlers, so any
 * subscription added in one must also be removed in the other. While the screen is shown, a
 * per-frame tick re-runs Refresh every UPDATE_INTERVAL so the countdown keeps moving, and OnHide
 * stops that by clearing _isVisible.
 */
using System;

using Alsanor.Foundation.Json;
using Alsanor.Strange.Mediators;
using Alsanor.ThreadSafe;

using Time = Alsanor.ThreadSafe.Time;

namespace Alsanor.Hex4
{
public class AddLivesMediator: ManagedMediator<IAddLivesView>
{
	/// <summary>
	/// Refresh threshold, compared against the running sum of deltaTime values from the tick
	/// service.
	/// </summary>
	const float UPDATE_INTERVAL = 0.2f;

	float		_timeElapse = 0;
	bool		_isVisible = false;

	public AddLivesMediator(){
	
	}
	#region signals
	[Inject] public IUser user { set; get; }
	[Inject] public ISettings settings{set;get;}
	[Inject] public IPricing pricing{set;get;}
	[Inject] public IFacebookService facebook{set;get;}	
	[Inject] public UpdateAppUISignal updateAppUI{set;get;}	
	[Inject] public ITickService tickService{set;get;}	
	[Inject] public IBuyCurrencyEnvironment buyCurrencyEnvironment{set;get;}
	[Inject] public BuyLivesSignal buyLives{set;get;}
	[Inject] public IMFS mfs{set;get;}
	[Inject] public ICommonConfirm commonConfirmContext{set;get;}
	#endregion

	protected override void WireUp()
	{
		updateAppUI.AddListener(Refresh);
		tickService.onFrameUpdate += OnUpdate;
		view.onCancel += Cancel;	
		view.onBuyLives += BuyLives;
		view.onAskFriends += AskFriends;

	}

	protected override void TearDown ()
	{
		updateAppUI.RemoveListener(Refresh);
		tickService.onFrameUpdate -= OnUpdate;
		view.onCancel -= Cancel;
		view.onBuyLives -= BuyLives;
		view.onAskFriends -= AskFriends;

	}

	protected override void OnShow()
	{
		_isVisible = true;
		// Buying is enabled only while lives are below the cap, and this is checked only when the
		// screen is shown, not on each refresh.
		view.buyLivesEnabled = user.lives < settings.maxLives;
		Refresh();
		// The dispatcher is copied to a local so that the completion lambda dispatches "!AddLives"
		// through the instance that was current at show time, once a currency purchase reports
		// back.
		var viewEvent = managedViewEvent;
		buyCurrencyEnvironment.completeHandler = result => viewEvent.Dispatch("!AddLives");
		base.OnShow ();
	}

	protected override void OnHide()
	{
		base.OnHide();
		_isVisible = false;
	}

	void OnUpdate(float deltaTime)
	{
		if(_isVisible == false)
			return;
	
		// Example: ticks of 0.15 give a sum of 0.15 and then 0.30, which passes 0.2, so Refresh
		// runs and the sum restarts at 0, dropping the extra 0.10.
		_timeElapse += deltaTime;

		if(_timeElapse > UPDATE_INTERVAL){
			Refresh();
			view.Refresh();
			_timeElapse = 0;
		}
	}

	void Refresh()
	{
		view.titleText = localizationService.GetText("ui_addlives_title");
		view.buyLivesText = localizationService.GetText("ui_addlives_buylives_text");
		view.buttonBuyLivesText = localizationService.GetText("button_buylives");
		view.askFriendsText = localizationService.GetText("ui_addlives_askfriends_text");
		view.buttonAskFriendsText = localizationService.GetText("button_aksfriends_lives");
		view.nextLifeInText = localizationService.GetText("ui_addlives_next_life_in_text");
		view.refillLivesPriceText = pricing.refillLivesPrice.ToString();
		// Seconds until the next life, taken from the user's stored epoch timestamp; it goes
		// negative once that moment has passed.
		int remainingTimeSecs = user.nextLiveAt - Time.EpochTime();

		TimeSpan timeSpan = TimeSpan.FromSeconds(remainingTimeSecs);
		// With 125 seconds left and lives below the cap the text is "2:05", because seconds below
		// 10 get a leading zero; at the cap or with no time left, the full-lives text is shown
		// instead.
		if(user.lives < settings.maxLives && timeSpan.TotalSeconds>0)
			view.nextLifeTimeText = timeSpan.Minutes + ":" + (timeSpan.Seconds >= 10 ? "" : "0") + timeSpan.Seconds;
		else
			view.nextLifeTimeText = localizationService.GetText("ui_apphud_lives_full");
		view.Refresh();
	}

	void Cancel()
	{
		audioService.Play(AudioId.NeutralButton, true);
		managedViewEvent.Dispatch(_screenId + "!Cancel");
	}

	void BuyLives()
	{
		audioService.Play(AudioId.NeutralButton, true);
		buyLives.Dispatch(true);
	}

	void AskFriends()
	{
		// Only whitelisted settings allow the Facebook flow; logged-in users go straight to the
		// ask-for-life request, others get a login notice whose callback does nothing.
		if(settings.IsInWhiteList())
		{
			audioService.Play(AudioId.NeutralButton, true);
			if(facebook.state == FacebookState.LoggedIn)
			{
				mfs.type = "ask_for_life";
				mfs.includeUsersPlayingGame = true;
				managedViewEvent.Dispatch( _screenId + "!AskFriends");
			}
			else
			{
				commonConfirmContext.descLabel = localizationService.GetText("fb_login_notice");
				commonConfirmContext.icon = "common_icon_error";
				commonConfirmContext.state = CommonConfirmState.ShowConfirm;
				commonConfirmContext.callback = ()=>
				{};
				managedViewEvent.Dispatch("!ShowCommonView");
			}
		}
		else
		{
			commonConfirmContext.descLabel = localizationService.GetText("common_tips_facebook_unavaliable");
			commonConfirmContext.state = CommonConfirmState.ShowCommon;
			managedViewEvent.Dispatch("!ShowCommonView");
		}
	}
}
}
