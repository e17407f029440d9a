/*
 * Drives the intro screen. Each refresh first shows a quit-only popup if a user data error is
 * flagged. It then runs a one-time minimum-version check, which shows a blocking update popup and
 * stops the refresh when the app is out of date. Otherwise the view gets the login state and
 * refreshes, and one second later the Facebook SDK is asked for app-link and deferred deep-link
 * data. Any link with an icode query value is sent to the server as a friend code. Tapping start
 * saves the user and routes to the world map or the opening story.
 */
using UnityEngine;
using Facebook.Unity;
using System.Collections.Specialized;
using System;
using Alsanor.Hex4;
using Alsanor.Foundation.Json;
using Pitaya;
using Pitaya.Services;
using Alsanor.Foundation.Json;
namespace Alsanor.Hex4
{
    public class IntroMediator : ManagedMediator<IIntroView>
    {
        /// <summary>
        /// Set by the first CheckVision call, so the version check and its popup happen at most
        /// once per mediator instance, however often RefreshView runs.
        /// </summary>
        bool isChecked = false;

        [Inject]
        public IUser user
        { get; set; }

        [Inject]
        public ILevelList levelList
        { get; set; }

        [Inject]
        public CurrentLevelIndexChangedSignal currentLevelIndexChanged
        { get; set; }

        [Inject]
        public TrackFunnelSignal trackFunnel
        { get; set; }

        [Inject]
        public ISocial social
        { get; set; }

        [Inject]
        public ISettings settings
        { get; set; }

        [Inject]
        public IPitayaService pitaya
        { get; set; }

        [Inject]
        public ShowMessageSignal showMessage
        { get; set; }

        [Inject]
        public ICommonConfirm commonConfirmContext
        { get; set; }

        [Inject]
        public SaveUserSignal saveUser
        { get; set; }

        [Inject]
        public PlayStorySignal playStorySignal
        { get; set; }

        [Inject]
        public StartAppSignal startAppSignal
        { get; set; }

        [Inject]
        public IPitayaService pitayaService
        { get; set; }

        [Inject]
        public ShowWaitNetworkSignal showWaitSignal
        { get; set; }

        [Inject]
        public SocialIDFirstLogin socialIDFirstLogin
        { get; set; }


        [Inject]
        public SocialIDLoginStatusChangedSignal socialIDLoginStatusChanged
        { get; set; }

        [Inject]
        public TrackForceUpdateSignal trackForceUpdateSignal
        { get; set; }

        [Inject]
        public IActivityConfig activityConfig
        { get; set; }

        protected override void WireUp()
        {
            view.onPlayerBtnMusic += OnPlayBtnMusic;
            view.onStart += OnStart;
            view.onFirstStart += OnFirestStart;
            view.onLoginGPGC += OnLoginGPGC;
            socialIDFirstLogin.AddListener(OnSocialIDFirstLogin);
            socialIDLoginStatusChanged.AddListener(OnSocialIDLoginStatusChanged);
        }

        protected override void TearDown()
        {
            view.onPlayerBtnMusic -= OnPlayBtnMusic;
            view.onStart -= OnStart;
            view.onFirstStart -= OnFirestStart;
            view.onLoginGPGC -= OnLoginGPGC;
            socialIDFirstLogin.RemoveListener(OnSocialIDFirstLogin);
            socialIDLoginStatusChanged.RemoveListener(OnSocialIDLoginStatusChanged);
        }

        public override void RefreshView()
        {
             // CheckDataError does not return a result. The refresh therefore goes on to the
             // version check and beyond while the data error popup is showing.
             CheckDataError();
            // False only on the first refresh, and only when an update is required. In that case
            // the view is not refreshed and no link lookup is queued.
            if(!CheckVision())
            { 
                return;
            }
            if (pitaya.IsLoggedIn() == false)
            {
                view.isGPGCLogin = false;

            }
            else{
                 view.isGPGCLogin = true; 
            }
            
            view.Refresh();

            // Both link lookups are queued together on the main thread with a one second delay.
            Loom.QueueOnMainThread(() =>
            {
                FB.GetAppLink(AppLinkCallback);
                FB.Mobile.FetchDeferredAppLinkData(DeepLinkCallback);
            }, 1f);
        }

        /// <summary>
        /// TargetUrl wins. Url is used only when TargetUrl is null or empty, so this callback makes
        /// at most one AddFriend call.
        /// </summary>
        void AppLinkCallback(IAppLinkResult result)
        {
            Debug.Log(" AppLink --------------- TargetUrl " + result.TargetUrl);
            Debug.Log(" AppLink ---------------  Url " + result.Url);
            if (!string.IsNullOrEmpty(result.TargetUrl))
            {
                AddFriend(result.TargetUrl);
            }
            else if (!string.IsNullOrEmpty(result.Url))
            {
                AddFriend(result.Url);
            }

        }
        void DeepLinkCallback(IAppLinkResult result)
        {
            Debug.Log(" deferred  Deep Link TargetUrl dddddddddddd " + result.TargetUrl);
            Debug.Log("  deferred  Deep Link Url dddddddddddd " + result.Url);

            // Unlike AppLinkCallback, both URLs are checked independently, so AddFriend can run
            // twice here, with Url first.
            if (!string.IsNullOrEmpty(result.Url))
            {
                AddFriend(result.Url);
            }

            if (!string.IsNullOrEmpty(result.TargetUrl))
            {
                AddFriend(result.TargetUrl);
            }
        }

        /// <summary>
        /// Splits a query string into name/value pairs, with names compared case-insensitively.
        /// Every question mark is removed first. Each outer pass reads one pair: the inner loop
        /// moves i to the next ampersand or to the end, recording only the first equals sign. For
        /// ?a=1&amp;b=x=y&amp;c the result is a=1, b=x=y and c with a null value. A name that
        /// appears again later overwrites the earlier value. An empty string gives an empty
        /// collection.
        /// </summary>
        public static NameValueCollection GetQueryString(string queryString)
        {

            queryString = queryString.Replace("?", String.Empty);
            NameValueCollection _parameters = new NameValueCollection(StringComparer.OrdinalIgnoreCase);
            if (!String.IsNullOrEmpty(queryString))
            {
                for (int i = 0, length = queryString.Length; i < length; i++)
                {
                    int startIndex = i;
                    int equalsIndex = -1;
                    while (i < length)
                    {
                        char c = queryString[i];
                        if (c == '=')
                        {
                            if (equalsIndex < 0)
                            {
                                equalsIndex = i;
                            }
                        }
                        else if (c == '&')
                        {
                            break;
                        }
                        i++;
                    }
                    string name = null;
                    string value = null;
                    if (equalsIndex >= 0)
                    {
                        name = queryString.Substring(startIndex, equalsIndex - startIndex);
                        // The value runs from after the first equals sign up to, but not
                        // including, the ampersand. For a=1& the inner loop stops at i 3, so the
                        // value is the one character at index 2.
                        value = queryString.Substring(equalsIndex + 1, (i - equalsIndex) - 1);
                    }
                    else
                    {
                        name = queryString.Substring(startIndex, i - startIndex);
                    }
                    _parameters[name] = value;
                    // A pair ending on a final ampersand gets an empty string instead of its
                    // value. For a& the name a maps to an empty string rather than null.
                    if ((i == (length - 1)) && (queryString[i] == '&'))
                    {
                        _parameters[name] = String.Empty;
                    }
                }
            }
            return _parameters;
        }



        private void AddFriend(string url)
        {
            // A string that is not an absolute URI makes the Uri constructor throw, and the
            // exception leaves AddFriend.
            Uri uri = new Uri(url);
            // The substring test is only a first filter. The code itself comes from the parsed
            // query, and an empty or missing icode value returns without a server call.
            int icode = uri.Query.IndexOf("icode");
            if (icode != -1)
            { 
                string query = uri.Query;
                string tapjoyId = null;
                NameValueCollection which = GetQueryString(uri.Query);                                                     
                string type = which["icode"];                                          
                if (string.IsNullOrEmpty(type))
                {
                    return;
                }
                // The server reply is handled by AddFriendCallback.
                pitaya.addFriendByCode(type, AddFriendCallback); 
            }
        }

        private void OnSocialIDLoginStatusChanged(bool isLogin)
        {   
             view.isGPGCLogin = isLogin;   
        }

        /// <summary>
        /// A first social login marks the view as logged in and starts the game 0.5 seconds later
        /// on the main thread.
        /// </summary>
        private void OnSocialIDFirstLogin()
        {
            view.isGPGCLogin = true;
            Loom.QueueOnMainThread(() =>
            {
                view.StartGame();
            }, 0.5f);
        }

        /// <summary>
        /// Acts only when not logged in: it fills the shared confirm context and shows the common
        /// popup. Confirming queues the wait indicator and a pitaya sign-in 0.4 seconds later. A
        /// user who is already logged in gets no popup.
        /// </summary>
        private void OnLoginGPGC()
        {   
            if (pitaya.IsLoggedIn() == false)
            {
                //popua window tips
                commonConfirmContext.btnLabel = localizationService.GetText("code_yes");
                commonConfirmContext.cancleBtnLabel = localizationService.GetText("code_no");
                commonConfirmContext.descLabel = localizationService.GetText("googleplay_popup_desc_google");
                commonConfirmContext.titleLabel = string.Empty;
                commonConfirmContext.callback = () =>
                {
                    Loom.QueueOnMainThread(() =>
                    {
                        showWaitSignal.Dispatch();
                        pitaya.GooglePlaySignin(false);
                    }, 0.4f);
                };
                commonConfirmContext.state = 0;
                managedViewEvent.Dispatch("!ShowCommonView");
            }
            
        }
        #region API

        private void OnPlayBtnMusic()
        {
            audioService.Play(AudioId.NeutralButton);
        }

        private void OnStart()
        {
            audioService.Play(AudioId.NeutralButton);
            audioService.Play(AudioId.IntroScreenLaunchCat);
            // Start goes straight to the routing in OnAnimationFinished right after the two sounds
            // play.
            OnAnimationFinished();
        }

        /// <summary>
        /// Clears the first-visit flag, saves, and dispatches app start and funnel tracking. If the
        /// story data contains "1" or the max level index is above 0, it routes to the world map.
        /// Otherwise the music crossfades and the opening story is shown.
        /// </summary>
        private void OnAnimationFinished()
        {
            user.isFirstVisit = false;
            saveUser.Dispatch(true);
            startAppSignal.Dispatch();
            trackFunnel.Dispatch(TrackingFunnelCategory.App, TrackingFunnelId.tap_start_button.ToString());

            if (user.storyPlayedData.Contains("1") || user.maxLevelIndex > 0)
            {
                managedViewEvent.Dispatch("!ShowWorldMap");
            }
            else
            {
                audioService.Crossfade(MusicStreamId.WorldMap, MusicStreamId.Story);
                managedViewEvent.Dispatch("!ShowOpenStory");
            }
        }

        private void OnFirestStart()
        {
        }
        #endregion

        #region Callback
        /// <summary>
        /// Reads the reply's status. Statuses 200 and 205 add two local mails, set the invited flag
        /// and save. Status 206 only sets the flag and saves. Statuses 404 to 407, and any other
        /// status, change nothing. A parse failure is logged as a warning together with the raw
        /// JSON.
        /// </summary>
        public void AddFriendCallback(string json)
        {
            try
            {
                JSONNode node = JSON.Deserialize(json);
                int status = node.GetInt("status");
                if (status == 404)
                {
                    return;
                }
                else if (status == 405)
                {
                    return;
                }
                else if (status == 406)
                {
                    return;
                }
                else if (status == 407)
                {
                    return;
                }
                else if (status == 200 || status == 205)
                {
                    user.AddLocalMail("fb_friend_point");
                    user.AddLocalMail("be_invite_success");
                    user.SetFlag(UserFlag.Invited);
                    saveUser.Dispatch(true);
                }
                else if (status == 206)
                {
                    user.SetFlag(UserFlag.Invited); saveUser.Dispatch(true);
                }
            }
            catch (Exception ex)
            {
                Log.Warning("Failed to load invite  data: " + json, ex.Message);
            }
        }

        #endregion Callback

        private void ClearInput()
        {
        }

        private void InviteOKCallback()
        {
            OnAnimationFinished();
        }
        /// <summary>
        /// After the first call this returns true without checking. When an update is needed, it
        /// shows the out-of-date popup, whose confirm opens the configured update URL if there is
        /// one and quits 0.2 seconds later. It then sends force-update tracking and returns false.
        /// </summary>
        private bool CheckVision()
        {  
            if (isChecked)
            {
                return true;
            }   
            isChecked = true;
            if (!IsNeedUpdate())
            {
                return true;
            }
            commonConfirmContext.descLabel = localizationService.GetText("common_tips_out_of_date");
            commonConfirmContext.state =  6;
            commonConfirmContext.callback = () =>
            {    
                if (!string.IsNullOrEmpty(settings.updateURL))
                {
                    Application.OpenURL(settings.updateURL);
                }
                Loom.QueueOnMainThread(() =>
                {
                    Application.Quit();
                },0.2f);
            };
            managedViewEvent.Dispatch("!ShowCommonView");
            
            // A tracking failure is swallowed, so it cannot stop the popup or the false return.
            try{
                TrackForceUpdate.TrackForceUpdateData data = new TrackForceUpdate.TrackForceUpdateData(){
                  channel_id = BuildEnvironmentConfig.current.channel,
                  version = BuildEnvironmentConfig.current.appVersion,
                  mini_version = settings.minVersion
                };
                trackForceUpdateSignal.Dispatch(data);
            }catch (Exception)
            {

            }
            return false;
        }

        /// <summary>
        /// Shows a popup whose confirm quits the app after 0.2 seconds when the pitaya utilities
        /// flag a data error.
        /// </summary>
        private void CheckDataError()
        {
            if (!PitayaUtils.DataError)
            {
                return;
            }
            commonConfirmContext.descLabel = localizationService.GetText("popup_userdata_crash_desc");
            commonConfirmContext.state =  6;
            commonConfirmContext.callback = () =>
            {    
                Loom.QueueOnMainThread(() =>
                {
                    Application.Quit();
                },0.2f);
            };
            managedViewEvent.Dispatch("!ShowCommonView");
        }

        /// <summary>
        /// Compares dotted versions part by part as integers, and the first part that differs
        /// decides. For example, current 1.2.3 against minimum 1.10.0 gives 2 minus 10, below zero,
        /// at the second part, so an update is needed. A null minimum, a different number of parts,
        /// equal versions or any parse failure all mean no update.
        /// </summary>
        private bool IsNeedUpdate()
        {
            try
            {
                if (settings.minVersion == null)
                {
                    return false;
                }
                string[] curArray = BuildEnvironmentConfig.current.appVersion.Split('.');
                string[] minArray = settings.minVersion.Split('.');
                if (curArray.Length != minArray.Length)
                {
                    return false;
                }

                int result = 0;
                for (int i = 0; i < curArray.Length; i++)
                {
                    result = int.Parse(curArray[i]) - int.Parse(minArray[i]);
                    if (result < 0)
                    {
                        return true;
                    }
                    else if (result > 0)
                    {
                        return false;
                    }
                }
                return false;
            }

            catch (Exception)
            {
                return false;
            }
        }
    }
}
