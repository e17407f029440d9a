/*
 * Backs the settings screen. WireUp subscribes to the view's buttons, the social-ID login signal
 * and Facebook login and image events. RefreshView fills the view from the user, Facebook state,
 * the invite code and the service ID, and binds the sound and music toggles. Confirmations fill
 * the shared commonConfirmContext, put the action in its callback and then dispatch
 * "!ShowCommonView". A confirmed language switch or a social-ID login restarts the level at the
 * player's clamped highest index. FAQ and feedback either open a language-specific web page with
 * device query parameters or call a Helpshift component.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using GooglePlayGames;

using Pitaya;
using Pitaya.Services;
using Pitaya.Utils;

using Alsanor.Services.Identity;
using Alsanor.Hex4;

namespace Alsanor.Hex4
{
    public class SettingsMediator : ManagedMediator<ISettingsView>
    {
        [Inject] public IUser user { get; set; }
        [Inject] public IUserDataService userData { get; set; }
        [Inject] public IGeneral general { get; set; }
        [Inject] public IFacebookService facebook { get; set; }
        [Inject] public IImageCachingService imageCachingService { get; set; }
        [Inject] public IPitayaService pitaya { get; set; }
        [Inject] public SaveUserSignal saveuserData { get; set; }
        [Inject] public INoticeList noticeList { get; set; }
        [Inject] public ICommonConfirm commonConfirmContext { get; set; }
        [Inject] public IGachaItemDic gachaItemDic { get; set; }
        [Inject] public UpdateGachaDataSignal updateGachaData { get; set; }
        [Inject] public ICharacterInfoList avatarList { get; set; }
        [Inject] public ILocalizationSource localizationSource { get; set; }
        [Inject] public SocialIDLoginStatusChangedSignal socialIDLoginStatusChanged { get; set; }
        [Inject] public ShowWaitNetworkSignal showWaitSignal { get; set; }
        [Inject] public ISettings settings { get; set; }
        [Inject] public IUserDataService userDataService { get; set; }
        [Inject] public IUIState uiState { get; set; }
        [Inject] public RenameSignal renameSignal { get; set; }
        [Inject] public TrackLangSignal trackLangSignal { get; set; }
        [Inject] public IAvatarAnimationList avatarAnimationList { get; set; }
        [Inject] public IAvatarItemDic avatarItemDic { get; set; }
        [Inject] public ILevelList levelList { get; set; }
        [Inject] public RefreshFromConfigSignal refreshFromConfig { get; set; }

        protected override void WireUp()
        {
            view.onClose += OnClose; 
            view.onIllegalName += OnIllegalName;
            view.onLoginFacebook += OnLoginFacebook;
            view.onSelectHead += OnSelectHead;
            view.onAchivements += View_onAchivements;
            view.onLogout += View_onLogout;
            view.onFAQ += OnFAQ;
            view.onFeedback += OnFeedback;

            view.onLoginGPGC += OnLoginGPGC;
            view.onSetLanguage += View_onSetLanguage;
            // Listeners on the injected signal and the Facebook service stay attached until
            // removed, so TearDown removes each of these three.
            socialIDLoginStatusChanged.AddListener(OnSocialIDLoginStatusChanged);

            facebook.onLogin += UpdateLoginLabel;
            facebook.imageService.onImageUpdate += UpdateLoginProfile;
        }

        protected override void OnEsc()
        {
            base.OnEsc();
            view.OnEsc();
        }

        /// <summary>
        /// Only fills and shows the confirm dialog. The language, fonts and level change only
        /// inside the callback, when the user confirms.
        /// </summary>
        private void View_onSetLanguage(string lang)
        {
            commonConfirmContext.btnLabel = localizationService.GetText("code_yes");
            commonConfirmContext.cancleBtnLabel = localizationService.GetText("code_no");
            commonConfirmContext.descLabel = localizationService.GetText("setting_language_switch_tip");
            commonConfirmContext.titleLabel = string.Empty;
            commonConfirmContext.callback = delegate
            {
                // The tracking record is built before the language is assigned, so frm holds the
                // old language and to holds the new one.
                TrackChangeLan.TrackChangLangData _info = new TrackChangeLan.TrackChangLangData() { frm = LocalFontContainer.Instance.language, to = lang };
                trackLangSignal.Dispatch(_info);

                LocalFontContainer.Instance.language = lang;
                view.ConfirmChangeLang();
                //ui update
                Loom.QueueOnMainThread(delegate ()
                {
                    refreshFromConfig.Dispatch();
                    // Clamps to the last configured level. With maxLevel 50, a maxLevelIndex of 60
                    // gives 49, while 12 stays 12.
                    var levelIndex = user.maxLevelIndex > settings.maxLevel - 1 ? settings.maxLevel - 1 : user.maxLevelIndex;
                    levelList.currentLevelIndex = levelIndex;

                    managedViewEvent.Dispatch("!RestartCleanup");
                    managedViewEvent.Dispatch("!RestartLevel");
                    // update localization
                    localizationService.SetDataFromConfig(localizationSource.GetSourceByLang(LocalFontContainer.Instance.language));

                    // update in-game string
                    var tags = UnityEngine.GameObject.FindGameObjectsWithTag("UI");
                    foreach (var tag in tags)
                    {
                        // The true argument includes inactive children, so labels on hidden panels
                        // also get the new font and text.
                        foreach (var label in tag.GetComponentsInChildren<UILabel>(true))
                        {
                            label.CheckFont();
                        }

                        foreach (var locallabel in tag.GetComponentsInChildren<LocalizationLabel>(true))
                        {
                            locallabel.RefreshLabel();
                        }
                    }

                }, 1.0f);
            };
            commonConfirmContext.state = 0;
            // The context is filled completely before the show event, so the common view reads the
            // values set here.
            managedViewEvent.Dispatch("!ShowCommonView");

        }

        protected override void TearDown()
        {
            view.onClose -= OnClose;
            view.onIllegalName -= OnIllegalName;
            view.onLoginFacebook -= OnLoginFacebook;
            view.onSelectHead -= OnSelectHead;
            view.onAchivements -= View_onAchivements;
            view.onLogout -= View_onLogout;
            view.onFAQ -= OnFAQ;
            view.onFeedback -= OnFeedback;

            view.onLoginGPGC -= OnLoginGPGC;
            socialIDLoginStatusChanged.RemoveListener(OnSocialIDLoginStatusChanged);
            facebook.onLogin -= UpdateLoginLabel;
            facebook.imageService.onImageUpdate -= UpdateLoginProfile;

        }

        private void OnFAQ()
        {
            // A positive isValmetiaFAQ selects the web FAQ. Zero or less calls the component on
            // the object tagged "Helpshift", and does nothing if no such object exists.
            if (settings.isValmetiaFAQ > 0)
            {
                string clientVersion = BuildEnvironmentConfig.current.appVersion;
                string deviceType = Alsanor.Tracking.Parameters.DeviceType.type;
                string osVer = Alsanor.Tracking.Parameters.OperatingSystem.version;

                // The separator is taken from the jp URL for every language. If that URL already
                // holds "?", the parameters are appended with "&"; otherwise "?" starts the query.
                string postFixConnStr = settings.valmetiaFAQUrl_jp.Contains("?") ? "&" : "?";
                string serviceID = string.Empty;
                bool isSdkHasLogin = false;
                // Only the service ID is used here. The login flag is filled but not read.
                pitaya.GetServiceID(out isSdkHasLogin, out serviceID);

                // Each value is escaped with Uri.EscapeDataString, so spaces or "&" inside a
                // version or device string cannot split the query.
                string urlArg = postFixConnStr + "SBSID=" + Uri.EscapeDataString(serviceID)
                    + "&VERID=" + Uri.EscapeDataString(clientVersion)
                    + "&DEVICE=" + Uri.EscapeDataString(deviceType)
                    + "&OSVER=" + Uri.EscapeDataString(osVer);

                string language = LocalFontContainer.Instance.language;

                // Only "jp", "en" and "zh_hant" open a page. Any other language leaves the button
                // with no effect.
                switch (language)
                {
                    case "jp":
                        Application.OpenURL(settings.valmetiaFAQUrl_jp + urlArg);
                        break;
                    case "en":
                        Application.OpenURL(settings.valmetiaFAQUrl_en + urlArg);
                        break;
                    case "zh_hant":
                        Application.OpenURL(settings.valmetiaFAQUrl_ch + urlArg);
                        break;
                    default:
                        break;
                }
            }
            else
            {

                var _go = GameObject.FindGameObjectWithTag("Helpshift");
                if (_go != null)
                {
                    HelpshiftExampleScript _s = _go.GetComponent<HelpshiftExampleScript>();
                    _s.onShowFAQsClick();
                }
            }

        }

        private void OnFeedback()
        {
            if (settings.isValmetiaFAQ > 0)
            {

                string clientVersion = BuildEnvironmentConfig.current.appVersion;
                string deviceType = Alsanor.Tracking.Parameters.DeviceType.type;
                string osVer = Alsanor.Tracking.Parameters.OperatingSystem.version;

                // Builds the query the same way as OnFAQ, with the separator taken from the jp
                // feedback URL. Each branch adds an ra parameter, and "zh_hant" maps to "cn".
                string postFixConnStr = settings.valmetiaFeedUrl_jp.Contains("?") ? "&" : "?";

                string serviceID = string.Empty;
                bool isSdkHasLogin = false;
                pitaya.GetServiceID(out isSdkHasLogin, out serviceID);

                string urlArg = postFixConnStr + "SBSID=" + Uri.EscapeDataString(serviceID)
                    + "&VERID=" + Uri.EscapeDataString(clientVersion)
                    + "&DEVICE=" + Uri.EscapeDataString(deviceType)
                    + "&OSVER=" + Uri.EscapeDataString(osVer);

                string language = LocalFontContainer.Instance.language;

                switch (language)
                {
                    case "jp":
                        // urlArg always begins with "?" or "&", so the appended "&ra=" is a
                        // well-formed extra parameter.
                        Application.OpenURL(settings.valmetiaFeedUrl_jp + urlArg + "&ra=jp");
                        break;
                    case "en":
                        Application.OpenURL(settings.valmetiaFeedUrl_en + urlArg + "&ra=en");
                        break;
                    case "zh_hant":
                        Application.OpenURL(settings.valmetiaFeedUrl_ch + urlArg + "&ra=cn");
                        break;
                    default:
                        break;
                }
            }
            else
            {
                var _go = GameObject.FindGameObjectWithTag("Helpshift");
                if (_go != null)
                {
                    var _s = _go.GetComponent<HelpshiftExampleScript>();
                    _s.onShowConversationClick();
                }
            }
        }

        private void View_onLogout()
        {
            commonConfirmContext.btnLabel = localizationService.GetText("code_yes");
            commonConfirmContext.cancleBtnLabel = localizationService.GetText("code_no");
            commonConfirmContext.descLabel = localizationService.GetText("ui_googleplay_button_logout_warning");
            commonConfirmContext.titleLabel = string.Empty;
            // On confirmation, this signs out of the service and hides the logout control in the
            // view.
            commonConfirmContext.callback = delegate
            {
                pitaya.SignOut();
                view.HideLogout();
            };
            commonConfirmContext.state = 0;
            managedViewEvent.Dispatch("!ShowCommonView");
        }

        private void View_onAchivements()
        {
            // Without Play Games authentication, the button starts a Google Play sign-in instead
            // of showing achievements.
            if (PlayGamesPlatform.Instance.IsAuthenticated())
            {
                UnityEngine.Social.ShowAchievementsUI();
            }
            else
            {
                pitaya.GooglePlaySignin(false);
            }
        }

        public override void RefreshView()
        {
            // If the service session exists but Play Games is not authenticated, a silent
            // re-authentication starts. The empty callback discards its result.
            if (!PlayGamesPlatform.Instance.IsAuthenticated() && pitaya.IsLoggedIn())
            {
                var identityProvider = new GooglePlayIdentityProvider();
                identityProvider.Silent = true;
                identityProvider.Authenticate(delegate (Alsanor.Lambda.Control.Monad.Maybe<Identity> result)
                {
                });
            }

            // The rename flag is read once and cleared, so only the first refresh after it was set
            // sees true.
            view.isRename = uiState.rename;
            uiState.rename = false;

            view.audioService = audioService;

            worldMapDragSignal.Dispatch();

            view.userHead = user.head;
            // An empty name is replaced by the localized default and written back to the user.
            // OnClose and OnSelectHead then compare the view's name against this default and do
            // not treat it as an edit.
            if (string.IsNullOrEmpty(user.userName))
            {
                user.userName = localizationService.GetText("common_new_defaultname"); ;
            }
            view.name = user.userName;
            view.fbName = facebook.userName;
            string inviteCode = pitaya.invite_id;
            // With no cached invite code, the request is made 0.5 seconds later and
            // InviteCodeCallback fills the view. Otherwise the cached code is shown at once.
            if (string.IsNullOrEmpty(inviteCode))
            {
                Loom.QueueOnMainThread(() =>
                {
					pitaya.getInviteCode(SocialType.Facebook, new RestfulCallback(InviteCodeCallback)); 
                }, 0.5f);
            }
            else
            {
                view.invite_code = localizationService.GetText("code_myID") + inviteCode;
                view.invite_code_copy = inviteCode;

				view.RefreshInviteCode(); 
            }

			Sprite fbIcon;

            // The cached picture is looked up by "fb" plus the user id. A cache miss leaves the
            // view's previous sprite in place, while the logged-out branch clears it.
            if (facebook.state == FacebookState.LoggedIn)
            {
                fbIcon = imageCachingService.GetImage("fb" + facebook.userId);
                if (fbIcon != null)
                {
                    view.profile = fbIcon;
                }
                view.facebookID = facebook.facebookId;
                view.isFacebookLogin = true;
            }
            else
            {
                view.profile = null;
                view.facebookID = string.Empty;
                view.isFacebookLogin = false;
            }

            view.SetCurrency(user.currencyFree, user.currencyBuy, user.coinFree, user.coinBuy);

            noticeList.CheckByLevel(user.maxLevelIndex);

            string serviceID = string.Empty;
            bool isSdkHasLogin = false;
            pitaya.GetServiceID(out isSdkHasLogin, out serviceID);
            // The prefix shows whether the SDK reports a login: "SERVICE ID: " if it does, "MY ID:
            // " if not. The same ID string follows in both cases.
            if (isSdkHasLogin)
            {
                view.SetUserID("SERVICE ID: " + serviceID);
            }
            else
            {
                view.SetUserID("MY ID: " + serviceID);
            }

            // Passing true binds OnSound and OnMusic as the toggle callbacks. Passing false would
            // build the same toggles with null callbacks.
            InitOptions(true);
            
            UpdateGPGCLoginLabel(pitaya.IsLoggedIn());
            view.RefreshFaceBtn(facebook.state == FacebookState.LoggedIn);
            view.Refresh();
        }

        private void InitOptions(bool withHandlers)
        {
            string left = localizationService.GetText("ui_settings_left_option");
            string right = localizationService.GetText("ui_settings_right_option");

            string sString = localizationService.GetText("ui_settings_sound_option");
            string mString = localizationService.GetText("ui_settings_music_option");

            // Each toggle starts from the user's stored preference and uses the shared left and
            // right option labels.
            view.InitSoundOption(user.hasSound, sString, left, right, !withHandlers ? null : (Action<bool>)OnSound);
            view.InitMusicOption(user.hasMusic, mString, left, right, !withHandlers ? null : (Action<bool>)OnMusic);
        }

        private void OnSound(bool isOn)
        {
            user.hasSound = isOn;
            SaveLocal();
        }

        private void OnMusic(bool isOn)
        {
            user.hasMusic = isOn;
            SaveLocal();
        }

        private void SaveLocal()
        {
            // Every toggle change applies both preferences to the audio service immediately and
            // writes the exported local user data to disk.
            audioService.SetUserPreferences(user.hasMusic, user.hasSound);
            userData.WriteToDisk(user.ExportLocal());
        }

		private void InviteCodeCallback(string json)
		{
			try
			{
				var JSON = Alsanor.Foundation.Json.JSON.Deserialize(json);
				int status = JSON.GetInt("status");
                // A non-200 status is dropped without a log. Only exceptions from parsing or the
                // view reach the warning below.
                if (status == 200)
				{
                    string invite_code = JSON.GetString("code");
                    // The invite-code labels are written only while the screen is visible or
                    // backgrounded. The code is still cached in pitaya.invite_id, so the next
                    // RefreshView shows it without a new request.
                    if (_viewState == UIFlow.ViewState.Visible || _viewState == UIFlow.ViewState.Background)
                    {
						view.invite_code = localizationService.GetText("code_myID") + invite_code;
						view.invite_code_copy = invite_code;
						view.RefreshInviteCode(); 
                    }
                    pitaya.invite_id = invite_code;
                    string serviceID = string.Empty;
                    bool isSdkHasLogin = false;
                    pitaya.GetServiceID(out isSdkHasLogin, out serviceID);
                    if (isSdkHasLogin)
                    {
                        view.SetUserID("SERVICE ID: " + serviceID);
                    }
                    else
                    {
                        view.SetUserID("MY ID: " + serviceID);
                    }
				}
			}
			catch (Exception e)
			{
				Log.Warning("Failed to load invite  data: " + json, e.Message);
			}
		}

        private void OnLoginFacebook()
        {
            // Outside the whitelist, only a state 5 notice is shown. Inside it, a logged-out user
            // gets a state 7 dialog with an error icon whose callback starts the Facebook login,
            // and a logged-in user gets no action.
            if (settings.IsInWhiteList())
            {
                if (FacebookState.LoggedOut == facebook.state)
                {
                    commonConfirmContext.descLabel = localizationService.GetText("fb_login_notice");
                    commonConfirmContext.icon = "common_icon_error";
                    commonConfirmContext.state = 7;
                    commonConfirmContext.callback = delegate
                    {
                        facebook.Login();
                    };
                    managedViewEvent.Dispatch("!ShowCommonView");
                }
                else if (FacebookState.LoggedIn == facebook.state)
                {
                }
            }
            else
            {
                commonConfirmContext.descLabel = localizationService.GetText("common_tips_facebook_unavaliable");
                commonConfirmContext.state = 5;
                managedViewEvent.Dispatch("!ShowCommonView");
            }
        }

        private void UpdateLoginLabel()
        {
            // Runs on Facebook login events. It copies the login state into the view's ID and flag
            // before redrawing the info and the button.
            FacebookState state = facebook.state;
            string keyString = state == FacebookState.LoggedIn ? "button_logout" : "button_login";

            if (state == FacebookState.LoggedIn)
            {
                view.facebookID = facebook.facebookId;
                view.isFacebookLogin = true;
            }
            else
            {
                view.facebookID = string.Empty;
                view.isFacebookLogin = false;
            }

            view.RefreshFacebookInfo();
            view.RefreshFaceBtn(state == FacebookState.LoggedIn);
        }

        private void OnSelectHead()
        {
            // An edited name is saved with saveuserData(false) before going to head selection.
            // Unlike OnClose, this sends no rename signal.
            if (view.name != user.userName)
            {
                user.userName = view.name;
                saveuserData.Dispatch(false);
            }

            audioService.Play(AudioId.NeutralButtonReal, true);
            managedViewEvent.Dispatch("!SelectHead");
        }

        private void UpdateLoginProfile()
        {
            // Runs on Facebook image updates and uses the same "fb" plus user id cache key as
            // RefreshView. Here a cache miss assigns null to the view.
            FacebookState state = facebook.state;
            string keyString = state == FacebookState.LoggedIn ? "button_logout" : "button_login";

            if (state == FacebookState.LoggedIn)
            {
                view.profile = imageCachingService.GetImage("fb" + facebook.userId);
            }
            else
            {
                view.profile = null;
            }

            view.RefreshFacebookInfo();
            view.RefreshFaceBtn(state == FacebookState.LoggedIn);
        }

        private void OnIllegalName()
        {
            commonConfirmContext.descLabel = localizationService.GetText("bad_words_warning");
            // The empty callback means confirming only dismisses the warning.
            commonConfirmContext.callback = delegate
            {
            };
            commonConfirmContext.state = 5;
            managedViewEvent.Dispatch("!ShowCommonView");
        }

        private void OnClose()
        {
            // Comparing with the stored name means the rename signal and the save fire only when
            // the name was actually edited.
            if (view.name != user.userName)
            {
                user.userName = view.name;

                renameSignal.Dispatch();
                saveuserData.Dispatch(false);
            }

            audioService.Play(AudioId.NeutralButton, true);
            managedViewEvent.Dispatch(_screenId + "!Close");
        }

        private void OnLoginGPGC()
        {
            // When the service session exists, the button only reveals the logout control.
            // Otherwise a yes/no dialog is shown, and on yes the wait indicator and Google Play
            // sign-in start 0.4 seconds later.
            if (pitaya.IsLoggedIn())
            {
                view.ShowLogout();
            }
            else
            {
                commonConfirmContext.btnLabel = localizationService.GetText("code_yes");
                commonConfirmContext.cancleBtnLabel = localizationService.GetText("code_no");
                commonConfirmContext.descLabel = localizationService.GetText("googleplay_popup_desc_google");
                commonConfirmContext.titleLabel = string.Empty;
                commonConfirmContext.callback = delegate
                {
                    Loom.QueueOnMainThread(()=>{
                        showWaitSignal.Dispatch();
                        pitaya.GooglePlaySignin(false);
                    },0.4f);
                };
                commonConfirmContext.state = 0;
                managedViewEvent.Dispatch("!ShowCommonView");

                // The tracking event is sent as soon as the dialog opens, before the user answers.
                // If it throws, the error is logged and the dialog is unaffected.
                try
                {
                    Dictionary<string, string> eventValues = new Dictionary<string, string>();
                    AppsFlyer.trackRichEvent("af_login_by_googleplay", eventValues);
                }
                catch (Exception)
                {
                    Debug.LogError("AppsFlyer:trackRichEvent Error");
                }
            }
        }

        private void UpdateGPGCLoginLabel(bool isLogin)
        {
            view.isGPGCLogin = isLogin;
            if (isLogin)
            {
                view.gpgc_btn_txt = "";
            }
            else
            {
                view.gpgc_btn_txt = "";
            }
        }

        private void OnSocialIDLoginStatusChanged(bool isLogin)
        {
            // On login, this reloads gacha data and restarts the level at the same clamped index
            // as the language switch. The invite code is requested again after both login and
            // logout.
            view.isGPGCLogin = isLogin;
            if (isLogin)
            {
                view.gpgc_btn_txt = "";
                updateGachaData.Dispatch();

                var levelIndex = user.maxLevelIndex > settings.maxLevel - 1 ? settings.maxLevel - 1 : user.maxLevelIndex;
                levelList.currentLevelIndex = levelIndex;

                managedViewEvent.Dispatch("!RestartCleanup");
                managedViewEvent.Dispatch("!RestartLevel");
            }
            else
            {
                view.gpgc_btn_txt = "";
            }

            pitaya.getInviteCode(SocialType.Facebook, new RestfulCallback(InviteCodeCallback)); 
        }
    }
}
