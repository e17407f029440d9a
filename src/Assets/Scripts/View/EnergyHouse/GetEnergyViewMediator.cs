/*
 * Drives the energy purchase screen. It shows a countdown to the next energy point, sells energy
 * packages for currency, opens the friend picker to ask for energy, and offers a rewarded video ad
 * with a daily cap. WireUp and TearDown attach and detach the same view events, the app UI signal
 * and the frame tick, so the two must stay in step. Several actions share the injected
 * commonConfirmContext: each fills its labels and callback, then dispatches "!ShowCommonView",
 * which reads them. Ad availability depends on a server-time estimate kept on pitayaService, which
 * RespGetServerDate sets and RefreshAdView and OnShowVedioAd read.
 */
using UnityEngine;
using Alsanor.Foundation.Json;
using Pitaya.Services;

namespace Alsanor.Hex4
{
    public class GetEnergyViewMediator : ManagedMediator<IGetEnergyView>
    {
        /// <summary>
        /// Seconds between countdown redraws while the view is visible; OnUpdate compares the
        /// accumulated frame time against it.
        /// </summary>
        const float UPDATE_INTERVAL = 0.2f;
        [Inject]
        public IUser user { get; set; }

        [Inject]
        public ITickService tickService { get; set; }

        [Inject]
        public UpdateAppUISignal updateAppUI { get; set; }

        [Inject]
        public IEnergy energy { get; set; }

        [Inject]
        public IMFS mfs { get; set; }

        [Inject]
        public IPricing pricing { get; set; }

        [Inject]
        public BuyEnergySignal buyEnergy { get; set; }

        [Inject]
        public ICommonConfirm commonConfirmContext  { get; set; }
        [Inject]
        public ILevelList levelList { get; set; }
        [Inject]
        public IBuyCurrencyEnvironment buyCurrencyEnvironment { get; set; }
        [Inject]
        public IBuyEnergyEnvironment buyEnergyEnvironment { get; set; }
        [Inject]
        public Pitaya.Services.IPitayaService pitaya { get; set; }
        
        [Inject]
        public ISettings settings { get; set; }

        /// <summary>
        /// Each subscription here has a matching removal in TearDown; adding one without the other
        /// leaves this mediator receiving ticks or view events after teardown.
        /// </summary>
        protected override void WireUp()
        {
            view.onCancel += OnCancel;
            view.onAskFor += OnAskFor;
            view.onBuyEnergy += OnBuyEnergy;
            updateAppUI.AddListener(Refresh);
            tickService.onFrameUpdate += OnUpdate;

            view.onVedioAdFinish += OnVedioAdFinish;
            view.onShowVedioAd += OnShowVedioAd;
        }

        protected override void TearDown()
        {
            view.onCancel -= OnCancel;
            view.onAskFor -= OnAskFor;
            view.onBuyEnergy -= OnBuyEnergy;
            updateAppUI.RemoveListener(Refresh);
            tickService.onFrameUpdate -= OnUpdate;
            view.onVedioAdFinish -= OnVedioAdFinish;
            view.onShowVedioAd -= OnShowVedioAd;
        }

        /// <summary>
        /// Listener for UpdateAppUISignal; it redraws only the energy countdown, not the packages
        /// or the ad state.
        /// </summary>
        public void Refresh()
        {
            UpdateEnergyTimer();
        }

        /// <summary>
        /// Frame time accumulated since the last countdown redraw; it grows only while the view is
        /// visible.
        /// </summary>
        float _timeElapse;
        private void OnUpdate(float deltaTime)
        {
            if( _viewState == UIFlow.ViewState.Visible)
            {
                _timeElapse += deltaTime;
                if (_timeElapse > UPDATE_INTERVAL)
                {
                    UpdateEnergyTimer();
                    // This resets to zero instead of subtracting the interval, so any overshoot is
                    // dropped. At 60 fps (about 0.0167 s per frame) the thirteenth frame brings
                    // the total to about 0.217 and triggers a redraw.
                    _timeElapse = 0;
                }
            }
        }
        private void UpdateEnergyTimer()
        {
            // Seconds left until the next energy point: the stored epoch timestamp minus the
            // current epoch time. It is zero or negative once that moment has passed.
            int totalSeconds = user.nextEnergyAt - Alsanor.ThreadSafe.Time.EpochTime();

            System.TimeSpan t = System.TimeSpan.FromSeconds(totalSeconds);
            // The countdown shows only while energy is below the maximum and time remains;
            // otherwise the localized full text is shown.
            if(user.energy < energy.maxEnergy && t.TotalSeconds > 0)
            {
                // Formats minutes and zero-padded seconds: 125 seconds gives Minutes 2 and Seconds
                // 5, so the text is "2:05".
                view.nextEnergyTimeText = t.Minutes + ":" + (t.Seconds >= 10 ? string.Empty : "0") + t.Seconds;
            }
            else
            {
                view.nextEnergyTimeText = localizationService.GetText("ui_addenergy_energy_full");
            }

        }
        /// <summary>
        /// When ads are on, RefreshAdView runs first with whatever server time pitayaService
        /// already holds. If no server connection is flagged, the server date is requested and
        /// RespGetServerDate refreshes the ad view again. With ads off, the ad button is hidden.
        /// </summary>
        protected override void OnShow()
        {
            if (adConfigDic.IsAdOn())
            {
                RefreshAdView();
                if (pitayaService.isServerConect)
                {
                }
                else
                {
                    pitayaService.getServerDate(RespGetServerDate);
                }
            }
            else
            {
                view.SetVedioAdActive(false, System.DateTime.Now,System.DateTime.Now);
            }
          

            audioService.Play(AudioId.MenuAppearance);
            // The view reports purchases through onBuyEnergy with an index into this same package
            // list, which OnBuyEnergy uses.
            view.Init(pricing.energyPackages);
            base.OnShow();
        }
        protected override void OnHide()
        {
            base.OnHide();
        }
        /// <summary>
        /// When the current level is of Mini type, the screen closes with a separate event so the
        /// flow can return to a different place.
        /// </summary>
        private void OnCancel()
        {
            audioService.Play(AudioId.NeutralButton);
            LevelType.TypeID type = LevelType.GetLevelType(levelList.currentLevelIndex);
            if( type == LevelType.TypeID.Mini)
            {
                managedViewEvent.Dispatch("!MiniCancel"); 
            }
            else
            {
                managedViewEvent.Dispatch("!Cancel");
            }
        }

        private void OnAskFor()
        {
            audioService.Play(AudioId.NeutralButton);
            // The friend list arrives asynchronously in LoadAllDataCallBack.
            pitaya.getFriendList(FriendType.AllFriend, LoadAllDataCallBack);
        }

        /// <summary>
        /// Rebuilds user.allFriends from the server response and adds official accounts at the
        /// front. It then opens the ask-friends flow, or shows a no-friends dialog if the list is
        /// empty. The list is cleared only when the response has status 200. On any other status,
        /// or on a parse exception, the earlier contents stay and the official accounts are still
        /// inserted.
        /// </summary>
        public void LoadAllDataCallBack(string json)
        {
            try
            {
                var jsonObj = JSON.Deserialize(json);
                int status = jsonObj.GetInt("status");
                if (status == 200)
                {
                    var contents = jsonObj.GetCollection("content");
                    FriendData item = null;
                    user.allFriends.Clear();
                    foreach (JSONNode node in contents)
                    {
                        item = new FriendData();
                        item.fb_id = node.GetString("fb_id");
                        item.uid = node.GetString("uid");
                        item.level = node.GetInt("level");
                        item.stars = node.GetInt("stars");
                        item.name = node.GetString("name");
                        item.avatar= node.GetInt("avatar");
                        item.banner = node.GetString("banner");
                        user.allFriends.Add(item);
                    }
                    
                }
            }
            catch (System.Exception e)
            {
                // A parse failure is logged with the raw JSON and does not stop the
                // official-account step below.
                Log.Warning("Failed to load friend data: " + json, e.Message);
            }

            #region 添加官方账号

            // Each official account is inserted at index 0, so later inserts land in front of
            // earlier ones. With both fixed accounts set and officialAccouts holding A then B, the
            // final order is B, A, account 2, account 1, then the server friends.
            if (!string.IsNullOrEmpty(user.officalAcount1))
            {
                FriendData info1 = new FriendData();
                info1.name = settings.officalAccout1_name;
                info1.uid = user.officalAcount1;
                info1.stars = settings.officalAccout1_star;
                info1.rank = 0;
                info1.fb_id = null;
                info1.level = settings.officalAccout1_level;
                info1.is_local = false;
                info1.avatar = settings.officalAccout1_avatar;
                info1.banner = settings.officialAccout1_bg;
                user.allFriends.Insert(0, info1);
            }
            if (!string.IsNullOrEmpty(user.officalAcount2))
            {
                FriendData info2 = new FriendData();
                info2.name = settings.officalAccout2_name;
                info2.uid = user.officalAcount2;
                info2.stars = settings.officalAccout2_star;
                info2.rank = 0;
                info2.fb_id = null;
                info2.level = settings.officalAccout2_level;
                info2.is_local = false;
                info2.avatar = settings.officalAccout2_avatar;
                info2.banner = settings.officialAccout2_bg;
                user.allFriends.Insert(0, info2);
            }
            for (int i = 0; i < user.officialAccouts.Count; i ++)
            {
                FriendData info = new FriendData();
                string uuid = user.officialAccouts[i];
                // An account id must also appear in settings.officialAccouts. Its index there
                // selects the name, stars, level, avatar and banner from the parallel settings
                // lists; ids not found are skipped.
                int index = settings.officialAccouts.IndexOf(uuid);
                if (index < 0)
                    continue;
                info.name = settings.officialAccout_names[index];
                info.uid = uuid;
                info.stars = settings.officialAccout_stars[index];
                info.rank = 0;
                info.fb_id = null;
                info.level = settings.officialAccout_levels[index];
                info.is_local = false;
                info.avatar = settings.officialAccout_avatars[index];
                info.banner = settings.officialAccouts_bg[index];
                user.allFriends.Insert(0, info);
            }
            #endregion
            // Reached when the response gave no friends and no official account was added.
            if (user.allFriends == null || user.allFriends.Count == 0)
            {
                ShowCommonView();
            }
            else
            {
                // The mfs fields are written before the dispatch so the ask-friends screen reads
                // this request type.
                mfs.type = "ask_for_energy";
                mfs.includeUsersPlayingGame = true;
                managedViewEvent.Dispatch(_screenId + "!AskFriends");
            }
        }

        /// <summary>
        /// Sets up the shared confirm dialog for the no-friends case. Its button leads to the rank
        /// screen, using the event variant when "EventWorldMap" is on the UI flow's screen stack.
        /// </summary>
        private void ShowCommonView()
        {

            commonConfirmContext.btnLabel = localizationService.GetText("MFS_nofriends_button");
            commonConfirmContext.descLabel = localizationService.GetText("MFS_nofriends_desc");
            commonConfirmContext.titleLabel = string.Empty;
            commonConfirmContext.callback = () => {

                if (uiFlow.screenStack.Contains("EventWorldMap"))
                {
                    managedViewEvent.Dispatch("!ForceShowRankEvent");
                }
                else
                {
                    managedViewEvent.Dispatch("!ForceShowRank");
                }
            };
            commonConfirmContext.state = 0;
            managedViewEvent.Dispatch("!ShowCommonView");
        }

        /// <summary>
        /// index comes from the view and selects a package in pricing.energyPackages. The chosen
        /// package is kept in energy.currentPackage for the purchase that buyEnergy starts. With
        /// enough currency a yes/no confirm is shown; otherwise a not-enough-currency dialog (state
        /// 2) offers the add-currency screen.
        /// </summary>
        private void OnBuyEnergy(int index)
        {
            energy.currentPackage= pricing.energyPackages[index];

            if (user.currency >= energy.currentPackage.price)
            {
                commonConfirmContext.btnLabel = localizationService.GetText("code_yes");
                commonConfirmContext.cancleBtnLabel = localizationService.GetText("code_no");
                commonConfirmContext.descLabel = localizationService.GetText("code_buyenergy_text",new object[]{ energy.currentPackage.price.ToString(),energy.currentPackage.amountGained.ToString()});
                commonConfirmContext.titleLabel = string.Empty;
                commonConfirmContext.callback = () =>
                {
                    // The completion handler is set before buyEnergy is dispatched so it is in
                    // place when the purchase finishes. It closes this screen through OnCancel on
                    // the main thread after a 0.1 second delay.
                    buyEnergyEnvironment.completeHandler = () => {
                        Loom.QueueOnMainThread(() =>
                        {
                            OnCancel();
                        }, 0.1f);
                    };
                    buyEnergy.Dispatch(true);
                   
                };
                commonConfirmContext.state = 0;
                managedViewEvent.Dispatch("!ShowCommonView");
            }
            else
            {
                commonConfirmContext.descLabel = localizationService.GetText("code_noenough_dia");
                commonConfirmContext.icon = "hud_d_icon";
                commonConfirmContext.num = 0;
                commonConfirmContext.state = 2;
                commonConfirmContext.callback = () =>
                {
                    // After the add-currency flow completes, the whole purchase is retried with
                    // the same index. The retry re-checks the balance and shows the matching
                    // dialog again; the bool passed to the handler is not checked.
                    buyCurrencyEnvironment.completeHandler = (bool b) => {
                        OnBuyEnergy(index);
                    };
                    managedViewEvent.Dispatch("!AddCurrency"); 
                };
                managedViewEvent.Dispatch("!ShowCommonView");
            }
        }

        [Inject]
        public Pitaya.Services.IPitayaService pitayaService { get; set; }
        [Inject]
        public IAdConfigDic adConfigDic { get; set; }
        [Inject]
        public IRewardDic rewardDic { get; set; }
        [Inject]
        public SaveUserSignal saveUser { get; set; }
        [Inject]
        public IRewardHelper rewardHelper { get; set; }
        /// <summary>
        /// Handles the server time response. content holds whole seconds, which are multiplied by
        /// 1000 for the millisecond converter, and nine hours are then added. realtimeSinceStartup
        /// is stored with it as the sync point, so later code estimates current server time as
        /// serverDate plus the seconds elapsed since that point.
        /// </summary>
        private void RespGetServerDate(string json)
        {
            try
            {
                var result = JSON.Deserialize(json);
                int status = result.GetInt("status");
                if (status == 200)
                {
                    long seconds = result.GetLong("content");
                    pitayaService.serverDate = (pitayaService.DateTimeFromUnixTimestampMillis(seconds * 1000)).AddHours(9);
                    pitayaService.gameTimeOfLastSynServer = UnityEngine.Time.realtimeSinceStartup;
                    pitayaService.isServerConect = true;
                    RefreshAdView();
                }
            }
            catch (System.Exception e)
            {
                Log.Warning("Failed to parse getServerTime : " + json, e.Message);
            }
        }
        /// <summary>
        /// Shows a confirm dialog describing the reward of ad config 2. On confirm, nothing happens
        /// unless an ad service exists and reports an ad ready. Otherwise the ad is queued to play
        /// after 0.2 seconds and audio is muted until OnVedioAdFinish restores the user's settings.
        /// The reward is granted in this same callback, and the watch time and daily count are
        /// saved.
        /// </summary>
        private void OnShowVedioAd()
        {
            IAdConfig config = adConfigDic.GetAdConfig(2);
            IReward reward = rewardDic.GetItemByID(config.rewardID);
            commonConfirmContext.descLabel = localizationService.GetText(reward.desc_key);
            commonConfirmContext.icon = reward.icon;
            commonConfirmContext.num = reward.num;
            commonConfirmContext.btnLabel = localizationService.GetText("popupnotice_confirm");
            commonConfirmContext.state = 1;
            commonConfirmContext.showCloseBtn = true;
            commonConfirmContext.callback = () => 
            {
                if (AdService.Instance != null && AdService.Instance.IsAdReady())
                {
                    Loom.QueueOnMainThread( () =>
                    {
                        AdService.Instance.PlayAd("GetEnergy");
                    }
                    , 0.2f);
                    audioService.SetUserPreferences(false, false);
                }
                else
                {
                    return;
                }
                
                rewardHelper.AddRewardByID(reward.id);
                view.ConfirmShowVedioAd();

                // Estimated server time now; the next watch is allowed config.interval seconds
                // after it.
                System.DateTime current = pitayaService.serverDate.AddSeconds(UnityEngine.Time.realtimeSinceStartup - pitayaService.gameTimeOfLastSynServer);
                System.DateTime next = current.AddSeconds(config.interval);
                user.lastVedioAdDateTime_2 = current.ToString();
                user.lastVedioAdTimes_2 ++;
                saveUser.Dispatch(false);
                // Once the count reaches config.times the ad button is disabled; with times 3, the
                // third watch disables it.
                if (user.lastVedioAdTimes_2 >= config.times)
                {
                    view.SetVedioAdActive(false,current,current);
                }
                else
                {
                    view.SetVedioAdActive(true, current, next);
                }

            };

            commonConfirmContext.state = 1;
            managedViewEvent.Dispatch("!ShowCommonView");
        }
        private void SaveAdDateTime()
        {
            OnVedioAdFinish();
        }

        /// <summary>
        /// Restores music and sound from the user's stored preferences after the ad muted both.
        /// </summary>
        private void OnVedioAdFinish()
        {
            audioService.SetUserPreferences(user.hasMusic, user.hasSound);
        }
        /// <summary>
        /// Decides whether the ad button is active and when it can next be used, from the estimated
        /// server time, the last watch time and the daily count. With no stored watch time, the ad
        /// is available now.
        /// </summary>
        private void RefreshAdView()
        {
            System.DateTime serverTime = pitayaService.serverDate.AddSeconds(UnityEngine.Time.realtimeSinceStartup - pitayaService.gameTimeOfLastSynServer);
            IAdConfig Config = adConfigDic.GetAdConfig(2);
            if (string.IsNullOrEmpty(user.lastVedioAdDateTime_2))
            {
                view.SetVedioAdActive(true, serverTime,serverTime);
            }
            else
            {
                
                // Fallback used when the stored string does not parse: two days before the server
                // date. That lands on a different day, so the code takes the reset branch below.
                System.DateTime lastTime = pitayaService.serverDate.AddDays(-2);
                try
                {
                    lastTime = System.DateTime.Parse(user.lastVedioAdDateTime_2);
                }
                catch (System.Exception)
                {

                }
                // Same calendar day is tested by comparing the yyyyMMdd strings of both times.
                if (serverTime.ToString("yyyyMMdd") == lastTime.ToString("yyyyMMdd"))
                {
                    if (user.lastVedioAdTimes_2 >= Config.times)
                    {
                        view.SetVedioAdActive(false, serverTime,serverTime);
                    }
                    else
                    {
                        // With interval 600, a last watch at 10:00 and the time now 10:05, canNext
                        // is 10:10 and the button is active with a countdown to 10:10. At 10:12 it
                        // is active with no wait.
                        System.DateTime canNext = lastTime.AddSeconds(Config.interval);
                        if (serverTime >= canNext)
                        {
                            view.SetVedioAdActive(true, serverTime,serverTime);
                        }
                        else
                        {
                            view.SetVedioAdActive(true, serverTime,canNext);
                        }

                    }
                }
                else
                {
                    // A last watch time later than the estimated server time disables the ad.
                    // Otherwise a new day has begun, so the count is reset to 0 and saved.
                    if (serverTime < lastTime)
                    {
                        view.SetVedioAdActive(false,serverTime,serverTime);
                    }
                    else
                    {
                        user.lastVedioAdTimes_2 = 0;

                        saveUser.Dispatch(false);
                        view.SetVedioAdActive(true, serverTime, serverTime);
                    }
                }
            }

        }



    }
}
