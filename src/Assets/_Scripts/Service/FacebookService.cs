/*
 * Wraps the Facebook SDK for login, logout, app invites and screenshots, and keeps friend lists in
 * a PersistentData file under persistentDataPath. Awake loads that file and resets it when its
 * version is older than PERSITENT_DATA_VERSION. It also merges a legacy friends.json, fetches
 * sibling components and builds the sub-services, which share this object and the persistent data.
 * Start initializes the SDK once. The init and login callbacks derive state from both the SDK and
 * the persisted isLoggedIn flag, and they raise onLogin at most once until Logout.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using File = System.IO.File;
using Facebook.Unity;
using Alsanor.Foundation.Json;
using Alsanor.Utils;
using Pitaya.Services;

namespace Alsanor.Hex4
{
    public class FacebookService : MonoBehaviour, IFacebookService
    {
        /// <summary>
        /// Persisted data whose version is below this value is reset on load.
        /// </summary>
        public const int PERSITENT_DATA_VERSION = 2;

        private const string PERSISTENT_DATA_FILENAME = "facebookServicePersistentData";
        
		/// <summary>
		/// Seconds added to Time.time for _nextLoginAttempt when the SDK reports no login but the
		/// persisted flag says the user was logged in.
		/// </summary>
		private const float LOGIN_RETRY_DELAY = 60f;

        /// <summary>
        /// AppInvite appends the invite code and a slash to this base link.
        /// </summary>
        private const string APPLINKS = "http://share.example/api/share/";

        private const string APPINVITEIMG = "http://share.example/images/fbinvite.png";
        //Required facebook authentication permissions for a mobile app
        private static List<string> PERMISSIONS = new List<string>(){
            "public_profile",
            "email",
            "user_friends"
        };

		/// <summary>
		/// Keyed by facebookId and filled from both persisted lists. myself is whichever entry has
		/// isLocalPlayer set.
		/// </summary>
		public Dictionary<string,FacebookUser> users = new Dictionary<string,FacebookUser>();
		public FacebookUser myself;
        
        private PitayaService _pitayaService;
        private TrackingService _trackingService;
        private FriendScoresService _friendScoresService;
        private ImageCachingService _imageCachingService;
        
        private bool _isInitialized;
        private bool _onLoggedInHasBeenCalled;
        /// <summary>
        /// float.MaxValue means no retry is scheduled. It is set back to this when init finds a
        /// login and at the start of every login callback.
        /// </summary>
        private float _nextLoginAttempt = float.MaxValue;
        private PersistentData<FacebookServiceData> _persistentData;
		/// <summary>
		/// Both events start with empty handlers, so they can be raised without null checks.
		/// </summary>
		public event Action onLogin = ()=>{};
		public event Action onLogout = ()=>{};
	
        /// <summary>
        /// Set from the persisted flag on load, set to LoggingIn by Login, recomputed by
        /// UpdateState and set to LoggedOut by Logout.
        /// </summary>
        public FacebookState state { get; set; }

        public string userId 
        { 
            get { return GetUserID(); }
        }

        public string userName
        {
            get { return myself == null ? string.Empty : myself.name; }
        }

        public string facebookId
        {
            get { return myself == null ? string.Empty : myself.facebookId; }
        }

        public int friendsAmount 
        {
            // Sum of the two counters, which Start seeds from the persisted lists and Logout
            // zeroes.
            get { return friendsPlayingAmount + invitableFriendsAmount; }
        }

        public int friendsPlayingAmount
        {
            get;  set;
        }

        public int invitableFriendsAmount
        {
            get; set;
        }

        #region Share Capture Setting
        /// <summary>
        /// Saves the screen to mFileName at its normal size, since a super-size factor of 0 applies
        /// no scaling.
        /// </summary>
        void CaptureByUnity(string mFileName)
        { 
            Application.CaptureScreenshot(mFileName,0); 
        }
        
        /// <summary>
        /// This is a coroutine, so it must be started with StartCoroutine. Width and height are
        /// truncated to whole pixels.
        /// </summary>
        IEnumerator CaptureByRect(Rect mRect,string mFileName)
        { 
            //等此 frame 執行的 rendering 完成 
            yield return new WaitForEndOfFrame();
            //建立 texture , 尺寸剛好等於要截圖的大小 
            Texture2D mTexture = new Texture2D((int)mRect.width,(int)mRect.height,TextureFormat.RGB24, false);
            //讀取螢幕畫素資料到 texture 中
            mTexture.ReadPixels(mRect, 0, 0);
            //實際將 texture 的變更 apply 到 GPU 
            mTexture.Apply();
            //將圖片資料轉為 png 格式
            byte[] bytes = mTexture.EncodeToPNG();
             //寫檔案
            File.WriteAllBytes(mFileName, bytes);
        }
        
         /// <summary>
         /// Renders the camera into a temporary render texture the size of the rect and reads the
         /// rect from it. Afterwards the camera target and the active render texture are both set
         /// to null.
         /// </summary>
         IEnumerator CaptureByCamera(Camera mCamera,Rect mRect,string mFileName)
        { 
            //等此 frame 執行的 rendering 完成
            yield return new WaitForEndOfFrame(); 
            //建立 render texture , 指定渲染解析度與色彩格式
            RenderTexture mRender = new RenderTexture((int)mRect.width,(int)mRect.height,0);
             //指定 camera 要 render 到 render texture 
            mCamera.targetTexture = mRender;
             //執行 camera render 
            mCamera.Render();
            //暫時指定 render texture 為使用中的 RenderTexture
            RenderTexture.active = mRender;
            //建立輸出用的 texture , 尺寸剛好等於要截圖的大小 
            Texture2D mTexture = new Texture2D((int)mRect.width, (int)mRect.height, TextureFormat.RGB24, false);
            //讀取 render texture 的畫素資料到 texture 中
            mTexture.ReadPixels(mRect, 0, 0);
            //實際將 texture 的變更 apply 到 GPU 
            mTexture.Apply();
            //將 camera 的 render target 設回 GPU 
            mCamera.targetTexture = null;
             //將 RenderTexture.active 設回 GPU 
            RenderTexture.active = null;
            //釋放 render texture 
            GameObject.Destroy(mRender);
            //將圖片資料轉為 png 格式
            byte[] bytes = mTexture.EncodeToPNG();
             //寫檔案
            File.WriteAllBytes(mFileName,bytes);

        }
        #endregion
 
        /// <summary>
        /// These lists live inside the persistent data object, so changes made through them are
        /// saved by the next Write.
        /// </summary>
        public List<FacebookUser> usersPlayingGame
        {
            get { return _persistentData.data.usersPlayingGame; }
        }

        public List<FacebookUser> friendsNotPlaying
        {
            get { return _persistentData.data.friendsNotPlaying; }
        }

        public List<LevelHelper> levelHelpers
        {
            get { return _persistentData.data.levelHelpers; }
        }

        public FacebookBasicDataSubService basicDataService { get; private set; }

        public FacebookRequestSubService requestService { get; private set; }

        public FacebookFriendScoresSubService friendScoresService { get; private set; }

        public FacebookImageService imageService { get; private set; }

        public FacebookMFSSubService mfsService { get; private set; }

        public FacebookCompanionPrechargeSubService companionPrechargeService { get; private set; }

        /// <summary>
        /// The order matters. The data must be loaded before SetupSubServices subscribes
        /// _persistentData.Write, and the components fetched by ConnectServices are passed to the
        /// sub-service constructors.
        /// </summary>
        void Awake()
        {
            LoadPersistentData();
            ConnectServices();
            SetupSubServices();
        }

        private void LoadPersistentData()
        {
            string path = Path.Combine(Application.persistentDataPath, PERSISTENT_DATA_FILENAME);
            _persistentData = new PersistentData<FacebookServiceData>(path);
            _persistentData.Load();

            // validate data version
            if (_persistentData.data.version < PERSITENT_DATA_VERSION)
            {
                // Data older than the current format is reset before any list is read from it.
                _persistentData.Reset();
            }

            FillUserDict(usersPlayingGame);
            FillUserDict(friendsNotPlaying);
            HandleLegacyData();

            // State comes only from the persisted flag here; the SDK is not consulted until
            // OnInitComplete.
            state = _persistentData.data.isLoggedIn ? FacebookState.LoggedIn : FacebookState.NotLoggedIn;
        }

        /// <summary>
        /// A repeated facebookId overwrites the earlier entry, and the last local-player entry
        /// found becomes myself.
        /// </summary>
        private void FillUserDict(List<FacebookUser> userList)
        {
            for (int i = 0; i < userList.Count; i++)
            {
                FacebookUser user = userList[i];
				users[user.facebookId] = user;
				if(user.isLocalPlayer)
				{
					myself = user;
				}
            }
        }

        /// <summary>
        /// All of these are looked up on this GameObject, and a missing component is null. Only the
        /// tracking service is null-checked before use.
        /// </summary>
        private void ConnectServices()
        {
            _trackingService = GetComponent<TrackingService>();
            _friendScoresService = GetComponent<FriendScoresService>();
            _imageCachingService = GetComponent<ImageCachingService>();

            imageService = GetComponent<FacebookImageService>();
            _pitayaService = GetComponent<PitayaService>();
        }

        private void SetupSubServices()
        {
            basicDataService = new FacebookBasicDataSubService(this);
            basicDataService.onBasicDataUpdate += HandleBasicDataUpdate;

            friendScoresService = new FacebookFriendScoresSubService(this, basicDataService, _friendScoresService);
            friendScoresService.onFriendScoresUpdate += _persistentData.Write;

            requestService = new FacebookRequestSubService(this, _trackingService);

            mfsService = new FacebookMFSSubService(this, requestService);

            companionPrechargeService = new FacebookCompanionPrechargeSubService(this);
        }

        void Start()
        {
            _isInitialized = false;
            _onLoggedInHasBeenCalled = false;

			// The SDK is initialized at most once per process. If it already is, OnInitComplete is
			// not called from here and _isInitialized stays false.
			if (!FB.IsInitialized)
			{
				// 輸出 APP ID
				string appId = FacebookSettings.AppId;

				Log.Info ("FACEBOOK : APP ID " + appId);

				FB.Init(OnInitComplete);
			}

            // The counters are seeded from the persisted lists, before any fresh friend data
            // arrives.
            invitableFriendsAmount = friendsNotPlaying.Count;
            friendsPlayingAmount = usersPlayingGame.Count;
        }

        /// <summary>
        /// Any environment other than Production gets the staging id string.
        /// </summary>
        private static string GetFacebookAppId()
        {
            switch(BuildEnvironmentService.type)
            {
                case (BuildEnvironmentTypeId.Staging):
                    return "YOUR_STAGING_FACEBOOK_APP_ID";
                
                case (BuildEnvironmentTypeId.Production):
                    return "YOUR_PRODUCTION_FACEBOOK_APP_ID";
                
                default:
                    return "YOUR_STAGING_FACEBOOK_APP_ID";

            }
        }

        private void OnInitComplete()
        {
            Log.Info("FACEBOOK : INIT COMPLETE, LOGGED IN = " + FB.IsLoggedIn + ", PERSISTENT DATA LOGGED IN = " + _persistentData.data.isLoggedIn);

            FB.ActivateApp();

            _isInitialized = true;
            // A persisted login keeps the state LoggedIn even when the SDK has no session. In that
            // case a retry time is scheduled instead of calling OnLoggedIn.
            UpdateState();

			if (FB.IsLoggedIn) // facebook sdk 登入成功
            {
                OnLoggedIn();
                _nextLoginAttempt = float.MaxValue;
            }
            else if (_persistentData.data.isLoggedIn)
            {
                _nextLoginAttempt = Time.time + LOGIN_RETRY_DELAY;
            }
        }

        void Update()
        {
            float time = UnityEngine.Time.time;

            // Only these three sub-services are ticked; the MFS and precharge sub-services are
            // not.
            basicDataService.Update(time);
            requestService.Update(time);
            friendScoresService.Update(time);
        }

        private void OnApplicationPause(bool paused)
        {
            if (!_isInitialized)
            {
                return;
            }
        }

        #region Login Methods
        public void Login()
        {
            // Calls made while a login is in progress or already done are dropped. The state stays
            // LoggingIn until LoginCallback runs.
            if(state == FacebookState.LoggingIn || state == FacebookState.LoggedIn)
            {
                Log.Info("FACEBOOK : DISCARD FB LOGIN, STATE = " + state);
                return;
            }

            state = FacebookState.LoggingIn;

            FB.LogInWithReadPermissions(PERMISSIONS, LoginCallback);
        }

        /// <summary>
        /// Example: inviteCode "abc" gives the base link followed by "abc/". A null or empty code
        /// leaves the base link unchanged.
        /// </summary>
        public void AppInvite(string inviteCode="")
        {
            string mLink = APPLINKS;
            Uri mImage;
            if (!string.IsNullOrEmpty(inviteCode))
            {
                mLink = mLink + inviteCode + "/";
            }
            mImage = new Uri(APPINVITEIMG);
            FB.Mobile.AppInvite(new Uri(mLink), mImage, InviteCallback);
        }

        private void InviteCallback(IAppInviteResult result)
        {
            
        }

        /// <summary>
        /// UpdateState runs before the SDK check. A cancelled login therefore still reads LoggedIn
        /// when the persisted flag is set, and a retry is scheduled for that case. With neither
        /// flag set, the state becomes NotLoggedIn.
        /// </summary>
        private void LoginCallback(ILoginResult result)
        {
            _nextLoginAttempt = float.MaxValue;
            UpdateState();

            if(FB.IsLoggedIn)
            {
                // Only a login through this callback is tracked; a session restored in
                // OnInitComplete is not.
                HandleTrackingCall("login");
                OnLoggedIn();
            }
            else if(_persistentData.data.isLoggedIn)
            {
                _nextLoginAttempt = Time.time + LOGIN_RETRY_DELAY;
            }
        }
        
        private void OnLoggedIn()
        {
            // The guard makes onLogin fire once per session, and Logout clears it. The flag is
            // written to disk before listeners run.
            if (!_onLoggedInHasBeenCalled)
            {
                Log.Info("FACEBOOK : LOGGED IN USER ID = " +  GetUserID() + " / APP ID " + FB.AppId);
                _persistentData.data.isLoggedIn = true;
                _persistentData.Write();
                _onLoggedInHasBeenCalled = true;

				onLogin();
            }
        }

        private void UpdateState()
        {
            // LoggedIn if either the persisted flag or the SDK says so; NotLoggedIn only when both
            // are false.
            state = !_persistentData.data.isLoggedIn && !FB.IsLoggedIn ? FacebookState.NotLoggedIn : FacebookState.LoggedIn;
        }

        public void Logout()
        {
            FB.LogOut();

            // Only users, usersPlayingGame and the image cache are cleared; friendsNotPlaying and
            // levelHelpers stay in the persisted data.
            users.Clear();
            usersPlayingGame.Clear();
            _imageCachingService.Clear();
            myself = null;

            invitableFriendsAmount = 0;
            friendsPlayingAmount = 0;

            _persistentData.data.isLoggedIn = false;
            _persistentData.Write();

            // LoggedOut differs from NotLoggedIn, and Login accepts it, so the user can log in
            // again.
            state = FacebookState.LoggedOut;
            _onLoggedInHasBeenCalled = false;

            HandleTrackingCall("logout");

			onLogout();
        }

        private void HandleTrackingCall(string type)
        {
            if (_trackingService != null)
            {
                _trackingService.TrackFacebookGeneral(type);
            }
        }

        #endregion

        public List<FacebookUser> GetUsersWithScoresForLevel(int levelIndex)
        {
            List<FacebookUser> result = new List<FacebookUser>();
            for (int i = 0; i < usersPlayingGame.Count; i++)
            {
                FacebookUser user = usersPlayingGame[i];
                // HasImage also accepts a picture saved on disk but not yet loaded, so the sprite
                // for a returned user may be loaded on demand.
                if (user.HasScoreForLevel(levelIndex) && _imageCachingService.HasImage(user.imageId))
                {
                    result.Add(user);
                }
            }

            return result;
        }

        public void SavePersistentData()
        {
            _persistentData.Write();
        }

        private void HandleLegacyData()
        {
            // Migrates an older friends file. Playing users not already known are appended, then
            // the file is deleted even if parsing failed, so the migration runs once per file. The
            // additions are saved only by a later Write.
            string path = Path.Combine(Application.persistentDataPath, "friends.json");
            
            // Nothing to do. 
            if (!File.Exists(path))
            {
                return;
            }
            List<FacebookUser> legacyFriends = new List<FacebookUser>();
            try
            {
                string jsonString = File.ReadAllText(path);
                legacyFriends = JSON.Deserialize<List<FacebookUser>>(jsonString);
            }
            catch
            {
                //legacy data deserialisation failed.
            }

            // After a parse failure the list stays empty and nothing is merged.
            for (int i = 0; i < legacyFriends.Count; i++)
            {
                FacebookUser user = legacyFriends[i];

				if(user.isPlayingGame && !users.ContainsKey(user.facebookId))
				{
					users[user.facebookId] = user;
					usersPlayingGame.Add (user);
				}
            }
            
            File.Delete(path);
        }

        public static string GetUserID()
        {
            // Static and reads the SDK's current token; returns an empty string when there is
            // none.
            if(AccessToken.CurrentAccessToken != null)
            {
                return AccessToken.CurrentAccessToken.UserId;
            }

            return string.Empty; 
        }

        /// <summary>
        /// Saves refreshed basic data, then reloads all friend pictures through imageService.
        /// </summary>
        private void HandleBasicDataUpdate()
        {
            _persistentData.Write();
            imageService.LoadAllPictures();
        }

        private class FacebookServiceData
        {
            /// <summary>
            /// New instances carry the current version, so freshly created data passes the check in
            /// LoadPersistentData.
            /// </summary>
            public int version = PERSITENT_DATA_VERSION;
            public bool isLoggedIn;
            public FriendsList usersPlayingGame = new FriendsList();
            public FriendsList friendsNotPlaying = new FriendsList();
            public List<LevelHelper> levelHelpers = new List<LevelHelper>();
        }

    }
}
