using UnityEngine;
using Alsanor.Hex4;
using Alsanor.Foundation;

namespace Alsanor.Hex4
{
/// <summary>
/// Start-up command. Its steps run in this order: mediate the root view, initialise the managed
/// views, set up products, then update the app UI.
/// </summary>
public class InitApp : strange.extensions.command.impl.Command
{
	[Inject]
	public ITimeTicker timeTicker { get; set; }

	[Inject]
	public IContextView view { get; set; }

	[Inject]
	public Alsanor.Strange.Mediators.MediateViewSignal mediateView { get; set; }

	[Inject]
	public InitManagedViewsSignal initManagedViews { get; set; }

	[Inject]
	public ManagedViewEventSignal managedViewEvent { get; set; }

	[Inject]
	public UpdateAppUISignal updateAppUI { get; set; }

	[Inject]
	public IPricing pricing { get; set; }

	[Inject]
	public TrackFunnelSignal trackFunnel{ get; set; }

	[Inject]
	public TrackSignal track{ get; set; }

	[Inject]
	public IConfigService configs{ get; set; }

	[Inject]
	public ISettings settings { get; set; }

	[Inject]
	public IUser user { get; set; }

	[Inject]
	public ITickService tickService{ get; set; }

	[Inject]
	public IAppFrameUpdate appFrameUpdate{ get; set; }

	[Inject]
	public IActivityConfig activity{ get; set; }

	[Inject]
	public SaveUserSignal saveUser{ get; set; }

	[Inject]
	public Pitaya.Services.IPitayaService pitayaService { get; set; }

	[Inject]
	public ILevelEditor levelEditor { get; set; }

	public override void Execute()
	{

		trackFunnel.Dispatch ((int)TrackingFunnelId.start_loading_ui, TrackingFunnelId.start_loading_ui.ToString ());

		Log.Info("INIT APP ...");

		// restart the timer for the TimeTicker service
		timeTicker.startTime = Alsanor.ThreadSafe.Time.EpochTime();
		
		// MEDIATE THE VIEW
		mediateView.Dispatch(view);
		
		// INITIALIZED MANAGEDVIEWS
		initManagedViews.Dispatch(ViewUtilitites.GetUIRootViews());

		// Products are set up only when the IAP service instance exists; without it, start-up goes
		// on without them.
		if (IAPService.Instance != null) {
			IAPService.Instance.InitProducts();
		}

		// INITIALIZED APP UI
		updateAppUI.Dispatch();
	
		
		// In editor mode the level editor is switched on here, before the first screen is chosen
		// further down.
		if (EditorLoader.isActive)
		{
			OnEdit();
		}

		IAppView appView = view as IAppView;
		if (appView != null) { appView.AppStarted (); }

		track.Dispatch (TrackingCallId.AppLogins);
		trackFunnel.Dispatch ((int)TrackingFunnelId.end_loading, TrackingFunnelId.end_loading.ToString ());

		Log.Info ("INIT APP DONE.");

		// the first screen once the server's login round is over: the world map (the flow's first state), which, while the
		// loading scene is still up, hides the loading and shows Home, the intro over my page; the activities the login
		// fetched are known by then (RefreshFromConfig ran before they were answered)
		shaco.WaitFor.Run(() => !pitayaService.isOnCommunication, () =>
		{
			activity.Update(pitayaService.activityArray);
			managedViewEvent.Dispatch(EditorLoader.isActive ? "!StartEditor" : "!ShowWorldMap");
		});

		// This is dispatched at once, outside the wait, so the update screen can come before the
		// first screen.
		if (configs.enforceUpdate)
		{
			managedViewEvent.Dispatch("!ShowUpdate");
		}

		InitAppFrame ();

		// add game mails 
		if(user.levelScores.Count==0){
			// Only users with no level scores get these mails. Empty keys are skipped, as are keys
			// already in the mailbox and keys already received.
			for (int idx = 0; idx < settings.newUserLocalMails.Count; idx++) {
				string localmail = settings.newUserLocalMails[idx];
				if (!string.IsNullOrEmpty (localmail) && !IsContainLocalMail(localmail) && !user.newUserGotLocalMails.Contains(localmail)) {
					user.AddLocalMail (localmail, -1);
				}
			}
		}
	}

	/// <summary>
	/// This is a substring match: a key counts as present when any stored mail text contains it. A
	/// null mailbox counts as not present.
	/// </summary>
	private bool IsContainLocalMail(string key) {
		if (user.localMail != null) {
			for (int i = 0; i < user.localMail.Count; i++) {
				string content = user.localMail [i];
				if (content.Contains(key)) {
					return true;
				}
			}
		}
		return false;
	}

	void InitAppFrame()
	{
		// These collaborators are taken from the injection binder, not injected into
		// appFrameUpdate.
		appFrameUpdate.timeTicker = injectionBinder.GetInstance<ITimeTicker>();
		appFrameUpdate.settings = injectionBinder.GetInstance<ISettings>();
		appFrameUpdate.energy = injectionBinder.GetInstance<IEnergy>();
		appFrameUpdate.user = injectionBinder.GetInstance<IUser>();
		appFrameUpdate.activity = injectionBinder.GetInstance<IActivityConfig> ();
		appFrameUpdate.saveUser = injectionBinder.GetInstance<SaveUserSignal> ();

		// Each run of Execute adds the handler once more, so a second run would get two frame
		// updates per tick.
		tickService.onFrameUpdate += appFrameUpdate.OnFrameUpdate;
	}
	void OnEdit()
	{
		// the game contexts started from here are the editor's (its board takes brushes), until the editor plays a level
		levelEditor.isActive = true;
	}
}
}
