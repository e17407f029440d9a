/*
 * Tracks whether the player is signed in, using Google Play as the primary identity provider and
 * Facebook as a secondary one inside an IdentityService. Awake gathers sibling services, loads
 * flags persisted in a file under the persistent data path, restores the last login state, and
 * builds the IdentityService with HandleIdentityCallback as its callback. Each validation goes
 * through ValidateIdentities, which marks the service Busy and switches the life cycle to native
 * mode. A result callback then, on the main thread, updates the tracking id, persists any
 * rejection and the new login state, and returns to Idle and Unity mode.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Alsanor.Foundation.Json;
using Alsanor.Lambda.Data;
using Alsanor.Services.Identity;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using Alsanor.Services.KeyValueStore;
using Alsanor.Utils;
using Alsanor.ThreadSafe;
using Alsanor.Lambda.Control.Monad;
using Promises;

#pragma warning disable

namespace Alsanor.Hex4
{
	[UnityEngine.RequireComponent(typeof(FacebookService))]
	[UnityEngine.RequireComponent(typeof(TrackingService))]
	[UnityEngine.RequireComponent(typeof(UserDataService))]
	[UnityEngine.RequireComponent(typeof(SbsCoreService))]
	[UnityEngine.RequireComponent(typeof(LifeCycleService))]
	public class SocialIdentityService : UnityEngine.MonoBehaviour, ISocialIdentityService
	{
		#region PUBLIC ENUMS
		public enum ServiceState
		{
			None,
			Idle,
			Busy
		}

		public enum LoginState
		{
			None,
			LoggedIn,
			LoggedOut,
		}
		#endregion

        #region PRIVATE VARIABLES
        /// <summary>
        /// Timeout passed to the key-value store read in FetchIdConflictData.
        /// </summary>
        private const int FETCH_CONFLICT_DATA_TIMEOUT = 30;
		/// <summary>
		/// Countdown value that UpdateLogin resets to after each check; Awake starts the first
		/// countdown at 10 instead.
		/// </summary>
		private const float LOGIN_CHECK_DELAY = 36.5f;
		private const string PERSISTENT_DATA_FILENAME = "socialIdentyServicePersistentData";

		private GooglePlayIdentityProvider _googlePlayIdentityProvider;
		private IIdentityProvider _primaryIdentityProvider;
		private FacebookIdentityProvider _facebookIdentityProvider;
		private IdentityService _identityService;
		private SbsCoreService _coreService;
		private UserDataService _userDataService;
		private LifeCycleService _lifeCycleService;
		private FacebookService _facebookService;
		private TrackingService _trackingService;

		/// <summary>
		/// None until the first validation starts, Busy while one runs, and Idle once a result
		/// callback has run; AssociateFacebookId revalidates only when Idle.
		/// </summary>
		private ServiceState _state;
		private IdentityConflict _identityConflict;
		/// <summary>
		/// Kept from the start of a validation so the result callback can tell whether a rejection
		/// should be persisted.
		/// </summary>
		private bool _currentValidationForced;

		private float _loginCheckDelay;
		private PersistentData<SocialIdentityServiceData> _persistentData; 
		#endregion

        #region PUBLIC VARIABLES
        public bool active { get; set; }

		/// <summary>
		/// Gets the login state.
		/// </summary>
		/// <value>The login state.</value>
		public LoginState loginState {
			get; private set;
		}


		/// <summary>
		/// Starts as an empty lambda so it is never null unless reassigned.
		/// </summary>
		public System.Action<LoginState> loginStatusChanged = (_) => { };

		/// <summary>
		/// gets called when login verified for the first time
		/// </summary>
		public Action identityVerifiedFirstTime { get; set; }

		/// <summary>
		/// Write-only to callers; it receives the remote user built in FetchIdConflictData.
		/// </summary>
		public Action<IUser> idConflictDataAvailable { private get; set; }

		public Action<IdentityResult> conflictResolutionComplete { private get; set; }
		#endregion

		#region MONO BEHAVIOUR METHODS

		private void Awake ()
		{
			_userDataService = GetComponent<UserDataService> ();
			_lifeCycleService = GetComponent<LifeCycleService> ();
			_coreService = GetComponent<SbsCoreService> ();
			_facebookService = GetComponent<FacebookService> ();
			_trackingService = GetComponent<TrackingService> ();

			_state = ServiceState.None;
			string loadPath = Path.Combine (Unity3D.Paths.PersistentDataPath, PERSISTENT_DATA_FILENAME);
			_persistentData = new PersistentData<SocialIdentityServiceData> (loadPath);
			_persistentData.Load ();

			// Until a validation finishes, IsLoggedIn reports the state persisted by the previous
			// session.
			loginState = _persistentData.data.lastLogin ? LoginState.LoggedIn : LoginState.LoggedOut;
			Log.Info ("SOCIAL ID SERVICE: Last login state -> "+loginState+"  Login Rejected -> "+_persistentData.data.loginRejected);

			//req identity services
			_googlePlayIdentityProvider = new GooglePlayIdentityProvider ();
			// The Google Play provider is also kept under its own type so its Silent flag can be
			// switched for each validation.
			_primaryIdentityProvider = _googlePlayIdentityProvider;

			_facebookIdentityProvider = new FacebookIdentityProvider ();
			Alsanor.ThreadSafe.Unity3D.Init ();

			_identityService = new IdentityService (Alsanor.Services.SBS.IdentityServiceIntegration,
				new PrimaryIdentityProvider(_primaryIdentityProvider), 
				new List<IIdentityProvider>{ _facebookIdentityProvider },
				HandleIdentityCallback,
				Unity3D.Paths.ApplicationDataPath
			);

			_loginCheckDelay = 10;
		}

		void OnEnable ()
		{
		}

		void OnDisable ()
		{
		}

		private void OnFacebookLoginStatusChanged ()
		{
			ForceValidateIdentities();
		}

		public void FetchIdConflictData(string sbsUserId)
		{
			// Reads the userData bucket entry keyed by the given id. With no
			// idConflictDataAvailable listener the result is dropped without parsing; a parse
			// failure is logged and the listener is not called.
			Alsanor.Services.SBS.KeyValueStore.ReadFromBucketAsync("userData",sbsUserId,FETCH_CONFLICT_DATA_TIMEOUT).QueueOnMainThread(
                result=>{
                    if(idConflictDataAvailable!=null)
					{
                        try
						{
                            User _user = new User();
                            _user.UpdateData(JSON.Deserialize(result.Data.Data));
                            idConflictDataAvailable(_user);
                        }
                        catch (Exception)
                        {
                            Log.Error("SOCIAL ID SERVICE : ERROR WHILE PARSING REMOTE USER DATA DURING MERGE  "+sbsUserId,"");
                        }
                    }
                },   
                error=>{
                    Log.Error("SOCIAL ID SERVICE : FAILED TO RETRIEVE REMOTE USER DATA DURING MERGE  "+sbsUserId,"");
                },
                null
            );
		}

		#endregion

		#region PUBLIC METHODS
		/// <summary>
		/// Associates the facebook identity with the current identity service.
		/// </summary>
		/// <param name="id">Identifier.</param>
		/// <param name="userName">User name.</param>
		public void AssociateFacebookId (string id, string userName)
		{
			// The Facebook user is always stored, but validation starts only from Idle, so a call
			// made while the state is None or Busy starts no validation.
			_facebookIdentityProvider.setFacebookUser (id, userName, null);

			if (_state == ServiceState.Idle)
				ValidateIdentities (true);
		}

		/// <summary>
		/// Forces the validate identities.
		/// </summary>
		public void ForceValidateIdentities ()
		{
			ValidateIdentities (true); //force validation
		}

		/// <summary>
		/// Signs the user in (silent).
		/// </summary>
		public void SignIn ()
		{
			// Forced unless a rejection was persisted: once loginRejected is set, sign-in attempts
			// run with the Google Play provider silent.
			if (
				CanValidateIds () &&
				_state != ServiceState.Busy &&
				loginState != LoginState.LoggedIn
			) {
				ValidateIdentities (ShouldForceValidate ());
			}
		}

		/// <summary>
		/// checks if the user is actually logged in
		/// </summary>
		public bool IsLoggedIn ()
		{
			return loginState == LoginState.LoggedIn;
		}

		/// <summary>
		/// Signs the out.
		/// </summary>
		public void SignOut ()
		{
			Log.Info ("SOCIAL ID SERVICE : SIGNING OUT ...");
			PlayGamesPlatform.Instance.SignOut ();
			// Only the last-login flag is reset; loginRejected and the counters keep their
			// persisted values.
			_trackingService.socialId = string.Empty;
			loginState = LoginState.LoggedOut;
			_persistentData.data.lastLogin = false;
			_persistentData.Write ();

			BroadcastLoginStatus ();
		}

		/// <summary>
		/// Saves the deny login times.
		/// </summary>
		public void SaveDenyLogin ()
		{
			if (_persistentData != null) {
				// Each call adds one; IsDenyLogin reports true once the stored count reaches two.
				_persistentData.data.denyLoginTime += 1;
				_persistentData.Write ();
			}
		}

		/// <summary>
		/// Gets the deny login times.
		/// </summary>
		public bool IsDenyLogin ()
		{
			if (_persistentData != null) {
				return _persistentData.data.denyLoginTime >= 2;
			}
			return false;
		}

		/// <summary>
		/// Determines whether this instance is first log in.
		/// </summary>
		public bool IsFirstLogIn ()
		{
			if (_persistentData != null) {
				// loginCount grows at the start of every ValidateIdentities run, not on success,
				// so this returns false after the first validation attempt.
				return _persistentData.data.loginCount > 0 ? false : true;
			}
			return true;
		}

		/// <summary>
		/// Updates the log in count.
		/// </summary>
		public void UpdateLoginCount ()
		{
			if (_persistentData != null) {
				_persistentData.data.loginCount += 1;
				_persistentData.Write ();
			}
		}
		#endregion

		#region PRIVATE METHODS

		private void UpdateLogin (float deltaTime)
		{
			// Example: starting from the initial 10 with a deltaTime of 0.5, twenty calls bring
			// the countdown to 0, and the twenty-first resets it to 36.5 and may validate under
			// the same conditions as SignIn.
			if (_loginCheckDelay > 0) {
				_loginCheckDelay -= deltaTime;
				return;
			}
			_loginCheckDelay = LOGIN_CHECK_DELAY;
			if (
				CanValidateIds () &&
				_state != ServiceState.Busy &&
				loginState != LoginState.LoggedIn
			) {
				ValidateIdentities (ShouldForceValidate ());
			}
		}

		/// <summary>
		/// check if the service can perform the identity validation
		/// </summary>
		/// <returns><c>true</c>, if validate ids was caned, <c>false</c> otherwise.</returns>
		private bool CanValidateIds ()
		{
			// Both the active flag and an authenticated core service are needed before any
			// automatic or sign-in validation.
			bool canValidate = active == true &&
			                   _coreService.state == AuthState.Authenticated;
			return canValidate;
		}

		/// <summary>
		/// should force validation during background sync
		/// </summary>
		/// <returns><c>true</c>, if force validate was shoulded, <c>false</c> otherwise.</returns>
		private bool ShouldForceValidate ()
		{
			return !_persistentData.data.loginRejected;
		}

		private void OnApplicationPause(bool paused)
		{
		}

		private void ValidateIdentities (bool forced)
		{
			Log.Info ("SOCIAL ID SERVICE: VALIDATING IDS" + ((forced)?" (FORCED)":string.Empty));
			// A request that arrives while Busy is dropped, not queued.
			if (_state == ServiceState.Busy)
				return ;
			
			_googlePlayIdentityProvider.Silent = !forced;
			_state = ServiceState.Busy;

			//emsure lifecyclemode is native to get the google plays offline queue triggered
			_lifeCycleService.mode = LifeCycleService.Mode.Native;
			_currentValidationForced = forced;
			_identityService.ValidateIdentities ();
			UpdateLoginCount ();
		}

		private void HandleIdentityCallback(Either<IdentityResult, IdentityConflict> identityCallback) {
			// A conflict is only stored by ResolveConflicts; _state stays Busy until a later
			// result reaches ContinueWithProgramInitialization.
			identityCallback.From(
				result => ContinueWithProgramInitialization(result),
				conflict => ResolveConflicts(conflict)
			);
		}

		private Unit ResolveConflicts(IdentityConflict conflict) {
			Log.Info ("SOCIAL ID SERVICE: SHOULD RESOLVE CONFLICTS "+conflict.ConflictType);
			_identityConflict = conflict ;
			return Unit.Default;
		}


		private Unit ContinueWithProgramInitialization(IdentityResult result) {
			_googlePlayIdentityProvider.Silent = true;

			// Everything below runs later on the main thread, including the return to Idle, so
			// _state stays Busy until then.
			Promises.MainThreadDispatcher.Dispatch(() => {

				var userId = UnityEngine.Social.localUser.id;
				Log.InfoFormat ("SOCIAL ID SERVICE: VALIDATION FINISHED WITH RESULT {0} AND ID >{1}<", result, userId);

				// An empty local user id leaves the previous tracking id in place.
				if (!string.IsNullOrEmpty (userId)) {
					_trackingService.socialId = userId;
				}

				if(conflictResolutionComplete!=null)
				{
					conflictResolutionComplete(result);
				}

				// Force is true -> means we already checked identity once
				if (_currentValidationForced) {
					// Only an unverified or missing primary identity counts as a rejection, and no
					// method of this class sets loginRejected back to false.
					if (result == IdentityResult.IdentityUnverified || result == IdentityResult.NoPrimaryIdentity) {
						Log.Info ("SOCIAL ID SERVICE: LOGIN REJECTED -> PERSIST");
						_persistentData.data.loginRejected = true;
						_persistentData.Write ();
					}
				}

				SetLoginStatus (result);
				_currentValidationForced = false;
				_state = ServiceState.Idle;

				//we are done with crucial sbs stuff
				_lifeCycleService.mode = LifeCycleService.Mode.Unity;
			});

			return Unit.Default;
		}

		private void SetLoginStatus (IdentityResult result)
		{
			//Figure out new state
			switch (result) {
				case IdentityResult.NoPrimaryIdentity:
				case IdentityResult.IdentityUnverified:	//no more messing around with loggedin amount
					loginState = LoginState.LoggedOut;
					break;
				case IdentityResult.IdentityVerified:
				case IdentityResult.IdentityVerifiedFirstTime:
				case IdentityResult.IdentityChanged:
				case IdentityResult.IdentityChangedToNew:
				case IdentityResult.IdentityChangedFromNone:
					loginState = LoginState.LoggedIn;
					break;
				default:
					break;
			}

			Log.InfoFormat ("SOCIAL ID SERVICE: RESULT = {0} -> STATE = {1}", result, loginState);

			// Awake reads this flag on the next launch to restore loginState.
			_persistentData.data.lastLogin = loginState == LoginState.LoggedIn;
			_persistentData.Write ();

			BroadcastLoginStatus ();

			// Runs after the new state is persisted, so the listener already sees loginState as
			// LoggedIn.
			if (result == IdentityResult.IdentityVerifiedFirstTime && identityVerifiedFirstTime != null)
				identityVerifiedFirstTime ();
		}

		private void BroadcastLoginStatus ()
		{
		}
		#endregion

		#region INTERNAL CLASSES
		/// <summary>
		/// Fields that PersistentData writes to and loads from the persistent file.
		/// </summary>
		private class SocialIdentityServiceData
		{
			public bool loginRejected { get; set; }

			public bool lastLogin { get; set; }

			public int denyLoginTime { get; set; }

			public int loginCount { get; set; }
		}
		#endregion
	}
}
