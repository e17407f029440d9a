/*
 * Registers the app's service components with the StrangeIoC injection binder when this command
 * runs. Init finds the one object tagged Services, GetService takes each component from it, and
 * each Bind method binds that component to its interface as a fixed value, then hands it signal
 * instances or injects into it. Init must run first, because every lookup goes through _services.
 * Some services are checked with AssertFatal and others only with Assert, and a service that fails
 * its check is left unbound.
 */
using UnityEngine;
using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
	public class BindServices : Command
	{
		/// <summary>
		/// Set only by Init, and only when exactly one object carries the Services tag; otherwise
		/// it stays null and every GetService call returns null.
		/// </summary>
		GameObject _services;

		public override void Execute()
		{
			Init ();
			BindPitayaService();
			BindUpdateService ();
			BindLifeCycleService ();
			BindDeviceOrientationService ();
			BindTrackingService ();

			BindSbsCoreService ();
			BindConfigService ();
			BindUserService ();
			BindCommandBucketService ();
			BindLocalizationService ();
			BindFacebookService ();
			BindNotificationService ();
			BindImageCachingService ();
			BindIAPService ();
			BindAudioService ();
			BindAchievementsService ();
		}
			
		void Init()
		{
			GameObject[] services = GameObject.FindGameObjectsWithTag("Services");
			// Zero tagged objects and several tagged objects both fail this check, so _services is
			// set only when the tag is unique.
			if(Log.AssertFatal(services.Length == 1, "Could not find game object Services"))
			{
				_services = services[0];
			}
		}

		void BindAchievementsService()
		{
			IAchievementsService service = GetService<AchievementsService>();
			if(Log.Assert(service != null, "Could not bind AchievementsService"))
			{
				// CrossContext shares the binding with other StrangeIoC contexts as well as this
				// one; only some services in this command are bound that way.
				injectionBinder.Bind<IAchievementsService>().ToValue(service).CrossContext();
			}
		}

		void BindUpdateService()
		{
			ITickService service = GetService<TickService>();
			if(Log.AssertFatal(service != null, "Could not bind TickService"))
			{
				injectionBinder.Bind<ITickService>().ToValue(service).CrossContext();
				Log.Info("INIT : BOUND TICK SERVICE");
			}
		}

		void BindLifeCycleService()
		{
			ILifeCycleService lifeCycleService = GetService<LifeCycleService>();
			if (Log.AssertFatal(lifeCycleService != null, "Could not bind LifeCycleService"))
			{
				// Bound only in this context, then given the signal instances it dispatches when
				// the app moves to or from the background.
				injectionBinder.Bind<ILifeCycleService>().ToValue(lifeCycleService);
				lifeCycleService.awakeFromBackgroundSignal = injectionBinder.GetInstance<AwakeFromBackgroundSignal> ();
				lifeCycleService.goToBackgroundSignal = injectionBinder.GetInstance<GoToBackgroundSignal> ();
				Log.Info ("INIT : BOUND LIFE CYCLE SERVICE");
			}
		}

		void BindDeviceOrientationService()
		{
		}

		void BindTrackingService()
		{
			ITrackingService trackingService = GetService<TrackingService>();
			if(Log.Assert(trackingService != null, "Could not bind TrackingService"))
			{
				injectionBinder.Bind<ITrackingService>().ToValue(trackingService);
				// The tracking service gets its signal after binding, in the same way as the life
				// cycle, core and Pitaya services.
				trackingService.gatherAppTrackingData = injectionBinder.GetInstance<GatherAppTrackingDataSignal>();
				Log.Info("INIT : BOUND TRACKING SERVICE");
			}

		}		

		void BindFacebookService()
		{
			IFacebookService service = GetService<FacebookService>();
			if(Log.Assert(service != null, "Could not bind FacebookService"))
			{
				injectionBinder.Bind<IFacebookService>().ToValue(service);
				Log.Info("INIT : BOUND FACEBOOK SERVICE");
			}
		}

		void BindImageCachingService()
		{
			IImageCachingService service = GetService<ImageCachingService>();
			if(Log.Assert(service != null, "Could not bind imageCachingService"))
			{
				injectionBinder.Bind<IImageCachingService>().ToValue(service);
				Log.Info("INIT : BOUND IMAGE CACHING SERVICE SERVICE");
			}
		}

		void BindSbsCoreService()
		{
			ISbsCoreService service = GetService<SbsCoreService>();
			if(Log.AssertFatal(service != null, "Could not bind SbsCoreService"))
			{
				injectionBinder.Bind<ISbsCoreService>().ToValue(service);
				service.syncUser = injectionBinder.GetInstance<SyncUserSignal>();
				service.fbLoginOKSignal = injectionBinder.GetInstance<FBLoginOKSignal>();
				Log.Info("INIT : BOUND SBS CORE SERVICE");
			}
		}

		void BindConfigService()
		{
			var service = GetService<ConfigService>();
			if(Log.AssertFatal(service != null, "Could not bind ConfigService"))
			{
				injectionBinder.Bind<IConfigService>().ToValue(service);
				// The bundle config is loaded right after binding, so it is loaded before the
				// services that Execute binds after this one.
				service.LoadBundleConfig();
				Log.Info("INIT : BOUND CONFIG SERVICE");
			}
		}

		void BindUserService()
		{
			IUserDataService service = GetService<UserDataService>();
			if(Log.AssertFatal(service != null, "Could not bind UserDataService"))
			{
				injectionBinder.Bind<IUserDataService>().ToValue(service);
				Log.Info("INIT : BOUND USER DATA SERVICE");
			}
		}

		void BindCommandBucketService()
		{
			ICommandBucketService service = GetService<CommandBucketService>();
			if(Log.AssertFatal(service != null, "Could not bind CommandBucketService"))
			{
				injectionBinder.Bind<ICommandBucketService>().ToValue(service);
				Log.Info("INIT : BOUND COMMAND BUCKET SERVICE");
			}
		}

		void BindLocalizationService()
		{
			ILocalizationService service = GetService<LocalizationService>();
			if(Log.AssertFatal(service != null, "Could not bind LocalizationService"))
			{
				injectionBinder.Bind<ILocalizationService>().ToValue(service).CrossContext();
				Log.Info("INIT : BOUND LOCALIZATION SERVICE");
			}
		}

		void BindNotificationService()
		{
			INotificationService service = GetService<NotificationService>();
			if (Log.AssertFatal(service != null, "Could not bind NotificationService"))
			{
				injectionBinder.Bind<INotificationService>().ToValue(service);
				// Inject fills the service's injected members from this binder, because a
				// component taken from the scene is not built by the binder.
				injectionBinder.injector.Inject(service);
				Log.Info("INIT : BOUND NOTIFICATION SERVICE");
			}
		}

		void BindIAPService()
		{
			// IAPService is reached through its static Instance rather than the Services object,
			// and it is only injected and given a signal, not bound to an interface.
			if (IAPService.Instance != null)
			{
				injectionBinder.injector.Inject (IAPService.Instance);
				IAPService.Instance.purchaseFinishedSignal = injectionBinder.GetInstance<PurchaseFinishedSignal> ();
				Log.Info ("INIT : BOUND IAP SERVICE");
			}
			else
			{
				// A missing instance is logged with Debug.LogError instead of Log, and binding
				// carries on with the remaining services.
				Debug.LogError ("BindService IAPService is null");
			}
		}

		void BindAudioService()
		{
			IAudioService service = GetService<AudioService>();
			if(Log.Assert(service != null, "Could not bind AudioService"))
			{
				// Both button classes receive the service through static fields, so they reach it
				// without injection.
				DefaultButton.audioService = service;
				DefaultButton_Bigger.audioService = service;

				injectionBinder.Bind<IAudioService>().ToValue(service).CrossContext();
				Log.Info("INIT : BOUND AUDIO SERVICE");
			}
		}
		void BindPitayaService()
		{
			Pitaya.Services.IPitayaService service = GetService<Pitaya.Services.PitayaService>();
			if(Log.Assert(service != null, "Could not bind PitayaService"))
			{
				injectionBinder.Bind<Pitaya.Services.IPitayaService>().ToValue(service).CrossContext();
				service.serverCommunicationErrorSignal = injectionBinder.GetInstance<ServerCommunicationErrorSignal>();
				service.serverCommunicationSignal = injectionBinder.GetInstance<ServerCommunicationSignal>();
				service.socialIDLoginStatusChangedSignal = injectionBinder.GetInstance<SocialIDLoginStatusChangedSignal>();

				Log.Info("INIT : BOUND PITAYA SERVICE");
			}
		}


		/// <summary>
		/// Returns the component of type T on the Services object, or null when the object or the
		/// component is missing; if only the component is missing, the assertion is logged but the
		/// null is still returned to the caller.
		/// </summary>
		T GetService<T>() where T : MonoBehaviour
		{
			if(Log.Assert(_services != null, "No services game object set"))
			{
				T service = _services.GetComponent<T>();
				Log.Assert(service != null, "Service component is null");
				return service;
			}
			return null;
		}
	}
}
