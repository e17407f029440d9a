/*
 * Runs the energy popup, which offers three things: energy packages bought with currency, asking
 * friends for energy, and a rewarded video ad. RefreshView fills the package lists and stores the
 * discount flag that BuyEnergy uses to resolve indices. When ads are on, it also requests server
 * time if none is synced yet and lets RefreshAdView work out ad availability and cooldown. Current
 * time is derived from pitayaService.serverDate plus the real seconds elapsed since
 * gameTimeOfLastSynServer. Asking friends loads user.allFriends, puts official accounts in front,
 * then opens either the ask-friends screen or a no-friends popup.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Pitaya;
using Pitaya.Services;
using Alsanor.Foundation.Json;
using AnimationOrTween;

namespace Alsanor.Hex4
{
	public class AddEnergyMediator : ManagedMediator<IAddEnergyView>
	{
		/// <summary>
		/// Seconds of visible time between timer refreshes in OnUpdate.
		/// </summary>
		const float UPDATE_INTERVAL = 0.2f;
		float _timeElapse;
		/// <summary>
		/// Set from activity.discountEnergy in RefreshView. BuyEnergy uses it to choose the
		/// discount or regular energy list for an index.
		/// </summary>
		bool isDiscountCoin;
        #region 注入接口列表
        [Inject]
		public IUser user {get; set;}

		[Inject]
		public ISettings settings {get; set;}

		[Inject]
		public IPricing pricing {get; set;}

		[Inject]
		public IFacebookService facebook {get; set;}

		[Inject]
		public UpdateAppUISignal updateAppUI {get; set;}

        [Inject]
        public ITickService tickService{get;set;}

        [Inject]
        public IBuyCurrencyEnvironment buyCurrencyEnvironment {get; set;}

		[Inject]
		public BuyEnergySignal buyEnergy {get; set;}

		[Inject]
		public IMFS mfs {get; set;}

		[Inject]
		public IEnergy energy {get; set;}

		[Inject]
		public ICommonConfirm commonConfirmContext {get; set;}

		[Inject]
		public IActivityConfig activity {get;set;}

		[Inject]
		public IPitayaService pitaya {get; set;}
        #endregion
        /// <summary>
        /// Subscribes to app-wide refreshes, per-frame ticks and the view's events. Each
        /// subscription has a matching removal in TearDown.
        /// </summary>
        protected override void WireUp()
	    {
            this.updateAppUI.AddListener(RefreshView);
            this.tickService.onFrameUpdate += this.OnUpdate;

		    this.view.onClose += this.Close;
            this.view.onAskFriends += this.AskFriends;
            this.view.onBuyEnergy += this.BuyEnergy;
            this.view.onVedioAdFinish += this.OnVedioAdFinish;
            this.view.onShowVedioAd += this.OnShowVedioAd;
		}

        protected override void OnEsc()
        {
            base.OnEsc();
            this.Close();
        }

		protected override void TearDown()
		{
            this.updateAppUI.RemoveListener(RefreshView);
            this.tickService.onFrameUpdate -= this.OnUpdate;

			this.view.onClose -= this.Close;
            this.view.onAskFriends -= this.AskFriends;
			this.view.onBuyEnergy -= this.BuyEnergy;
            this.view.onVedioAdFinish -= this.OnVedioAdFinish;
            this.view.onShowVedioAd -= this.OnShowVedioAd;
		}
		
		/// <summary>
		/// Resolves index against the list chosen by isDiscountCoin and stores the result in
		/// energy.currentPackage. It then branches on whether user.currency covers the price.
		/// </summary>
		void BuyEnergy(int index)
		{
			if(isDiscountCoin)
			{
				energy.currentPackage = pricing.discountEnergyPackages[index];
			}else{
				energy.currentPackage = pricing.energyPackages[index];
			}

            if(user.currency >= energy.currentPackage.price)
            {
				// Packages with infiniteTime above 0 grant timed infinite energy. Their confirm
				// callback deducts the price itself and extends the infinite-heart end time by
				// infiniteTime plus subGained. It then saves the user instead of dispatching
				// buyEnergy.
				if (energy.currentPackage.infiniteTime > 0) {
					commonConfirmContext.btnLabel = this.localizationService.GetText("code_yes");
					commonConfirmContext.cancleBtnLabel = this.localizationService.GetText("code_no");
					commonConfirmContext.descLabel = this.localizationService.GetText("code_buy_infinite_energy_text", energy.currentPackage.price, energy.currentPackage.amountGained);
					commonConfirmContext.titleLabel = string.Empty;
					commonConfirmContext.callback = delegate{
						// The callback reads energy.currentPackage at the moment the player
						// confirms, not when the delegate was built.
						user.HandleCurrency(-energy.currentPackage.price);
						user.AddInfiniteHeartEndDateTime ((energy.currentPackage.infiniteTime + energy.currentPackage.subGained));
						saveUser.Dispatch(false);
					};
					commonConfirmContext.state = 0;
					this.managedViewEvent.Dispatch("!ShowCommonView");

				}else{
					// For regular packages, deducting and granting is left to whoever handles the
					// buyEnergy signal.
					commonConfirmContext.btnLabel = this.localizationService.GetText("code_yes");
					commonConfirmContext.cancleBtnLabel = this.localizationService.GetText("code_no");
					commonConfirmContext.descLabel = this.localizationService.GetText("code_buyenergy_text",energy.currentPackage.price, energy.currentPackage.amountGained);
					commonConfirmContext.titleLabel = string.Empty;
					commonConfirmContext.callback = delegate{
						buyEnergy.Dispatch(true);
					};
					commonConfirmContext.state = 0;
					this.managedViewEvent.Dispatch("!ShowCommonView");
				}
				    
                // This tracking event fires when the confirm popup opens for an affordable
                // package, whether or not the player then accepts. af_quantity carries the price.
                // Tracker exceptions are caught and logged, so the purchase flow continues.
                try {
    		      	Dictionary<string, string> eventValue3 = new Dictionary<string, string>();
                    eventValue3.Add("af_quantity", energy.currentPackage.price.ToString());
			        AppsFlyer.trackRichEvent ("af_buy_energy", eventValue3);
				} catch (Exception) {
					Debug.LogError ("AppsFlyer:trackRichEvent Error");
				}

			}else{
				// Not enough currency: a state 2 popup opens. Its callback registers a completion
				// handler that calls BuyEnergy again with the same index, then opens the currency
				// purchase flow.
				commonConfirmContext.descLabel = this.localizationService.GetText("code_noenough_dia");
				commonConfirmContext.icon = "hud_d_icon";
				commonConfirmContext.num = 0;
				commonConfirmContext.state = 2;
				commonConfirmContext.callback = delegate{
                    buyCurrencyEnvironment.completeHandler = (bool A_1) => {
                        // The retried index is resolved against isDiscountCoin as it stands when
                        // the retry runs.
                        this.BuyEnergy(index);
                    };
					managedViewEvent.Dispatch("!AddCurrency");
				};
				this.managedViewEvent.Dispatch("!ShowCommonView");
			}
		}
		
		public override void RefreshView()
		{
			this.view.titleText = this.localizationService.GetText("ui_addenergy_title");

            // The flag is updated before the view rebuilds, so BuyEnergy indices match the lists
            // shown.
            this.isDiscountCoin =  this.activity.discountEnergy;
			this.view.UpdateEnergyPackages(this.pricing.energyPackages, this.pricing.discountEnergyPackages, this.settings.facebookRequestEnergyAmout, this.settings.energyAutoRefillAmount, this.localizationService, this.activity.discountEnergy);
            this.UpdateEnergyTimer();

            // The ad button needs server time. If none is synced yet, a request goes out and
            // RespGetServerDate calls RefreshAdView again on success. RefreshAdView also runs
            // right away with whatever values pitayaService currently holds.
            if (this.adConfigDic.IsAdOn())
            {
                if (this.pitayaService.isServerConect)
                {
                }
                else
                {
                    this.pitayaService.getServerDate(RespGetServerDate);
                }
                this.RefreshAdView();
            }
            else
            {
                // With ads off, the ad button is hidden, and both times are filled with local now.
                this.view.SetVedioAdActive(false, DateTime.Now, DateTime.Now);
            }
		}

        /// <summary>
        /// Accumulates frame time only while the view is visible. It refreshes the timer once the
        /// total exceeds UPDATE_INTERVAL, then resets to zero and drops any remainder. For example,
        /// 0.15 s frames refresh on every second frame, because 0.30 &gt; 0.2.
        /// </summary>
        void OnUpdate(float deltaTime)
        {
          if(_viewState == UIFlow.ViewState.Visible)
          {
            _timeElapse += deltaTime;
            if(_timeElapse > UPDATE_INTERVAL)
            {
                this.UpdateEnergyTimer();
                _timeElapse = 0f;
            }
          }
        }
		void UpdateEnergyTimer()
		{
            // Seconds until the next energy point: nextEnergyAt minus the current epoch seconds.
            // The value is zero or negative once that moment has passed.
            int nextHazardSeconds = user.nextEnergyAt - Alsanor.ThreadSafe.Time.EpochTime();
            TimeSpan t = TimeSpan.FromSeconds(nextHazardSeconds);
			if(user.energy < energy.maxEnergy  && t.TotalSeconds > 0) {
			}
		}

		void Close()
		{
            audioService.Play(AudioId.NeutralButton, true);
			this.managedViewEvent.Dispatch(_screenId + "!Close");
		}

		/// <summary>
		/// Plays the button sound and requests all friends. The flow continues in
		/// LoadAllDataCallBack.
		/// </summary>
		void AskFriends()
		{
			audioService.Play(AudioId.NeutralButton, true);
            this.pitaya.getFriendList(FriendType.AllFriend, LoadAllDataCallBack);
		}
        /// <summary>
        /// Rebuilds user.allFriends from the server response, then adds the official accounts. The
        /// list is cleared only inside the status 200 branch. On any other status, or on a parse
        /// error, the existing entries stay and the official accounts are inserted in front of
        /// them.
        /// </summary>
        public void LoadAllDataCallBack(string json){
            try
            {
                JSONNode node = JSON.Deserialize(json);
                int status = node.GetInt("status");
                if(status == 200){
                    JSONArray array = node.GetCollection("content");
                    FriendData friend = null;
                    this.user.allFriends.Clear();
                    foreach (var item in array)
                    {
                        friend = new FriendData();
                        friend.fb_id = item.GetString("fb_id");
                        friend.uid =item.GetString("uid");
                        friend.level = item.GetInt("level");
                        friend.stars = item.GetInt("stars");
                        friend.name = item.GetString("name");
                        friend.avatar = item.GetInt("avatar");
                        friend.banner = item.GetString("banner");
                        this.user.allFriends.Add(friend);
                    }
                }
                
                
            }
            catch (Exception e)
            {
                // A parse failure is logged and execution continues, so the official accounts are
                // still added and a screen still opens.
                Log.Warning("Failed to load friend data: " + json, e.Message);
            } 

            // Each official account is inserted at index 0, so the last one inserted ends up
            // first. The final order is: officialAccouts entries in reverse order, then
            // officalAcount2, then officalAcount1, then the server friends.
            if(!String.IsNullOrEmpty(user.officalAcount1))
            {
                
                FriendData friend = new FriendData();
                friend.name = this.settings.officalAccout1_name;
                friend.uid = user.officalAcount1;
                friend.stars = this.settings.officalAccout1_star;
                friend.rank = 0;
                friend.fb_id = null;
                friend.level = this.settings.officalAccout1_level;
                friend.is_local = false;
                friend.avatar = this.settings.officalAccout1_avatar;
                friend.banner = this.settings.officialAccout1_bg;
                this.user.allFriends.Insert(0, friend);
            }
            
            if(!String.IsNullOrEmpty(user.officalAcount2))
            {
                
                FriendData friend = new FriendData();
                friend.name = this.settings.officalAccout2_name;
                friend.uid = user.officalAcount2;
                friend.stars = this.settings.officalAccout2_star;
                friend.rank = 0;
                friend.fb_id = null;
                friend.level = this.settings.officalAccout2_level;
                friend.is_local = false;
                friend.avatar = this.settings.officalAccout2_avatar;
                friend.banner = this.settings.officialAccout2_bg;
                this.user.allFriends.Insert(0, friend);
            }

            for (int i = 0; i < user.officialAccouts.Count; i++)
            {
                
                FriendData friend = new FriendData();
                string uid = user.officialAccouts[i];
                // Ids missing from settings.officialAccouts are skipped. The found index is then
                // used across the parallel settings arrays (names, stars, levels, avatars,
                // backgrounds), which must share that order.
                int index = this.settings.officialAccouts.IndexOf(uid);
                if (index < 0)
                    continue;
                friend.name = this.settings.officialAccout_names[index];
                friend.uid = uid;
                friend.stars = this.settings.officialAccout_stars[index];
                friend.rank = 0;
                friend.fb_id = null;
                friend.level = this.settings.officialAccout_levels[index];
                friend.is_local = false;
                friend.avatar = this.settings.officialAccout_avatars[index];
                friend.banner = this.settings.officialAccouts_bg[index];
                this.user.allFriends.Insert(0, friend);
            }           


            // With an empty list, the no-friends popup opens. Otherwise mfs is set up for an
            // energy request that includes users already playing, and the ask-friends screen
            // opens.
            if(this.user.allFriends == null || this.user.allFriends.Count == 0)
            {
                this.ShowCommonView();
            }
            else
            {
                this.mfs.type = "ask_for_energy";
                this.mfs.includeUsersPlayingGame = true;
                this.managedViewEvent.Dispatch(this._screenId + "!AskFriends");
            }
        }
        /// <summary>
        /// Shows the no-friends popup. Its button opens the event rank screen when EventWorldMap is
        /// on the screen stack, and the regular rank screen otherwise.
        /// </summary>
        void ShowCommonView()
        {
          commonConfirmContext.btnLabel = this.localizationService.GetText("MFS_nofriends_button");
          commonConfirmContext.descLabel = this.localizationService.GetText("MFS_nofriends_desc");
          commonConfirmContext.titleLabel = string.Empty;
          commonConfirmContext.callback = delegate{
			  if (this.uiFlow.screenStack.Contains("EventWorldMap")) 
              {
                  managedViewEvent.Dispatch("!ForceShowRankEvent");
			  } 
              else 
              {
			  	managedViewEvent.Dispatch("!ForceShowRank");
			  }
          };
          commonConfirmContext.state = 0;
          this.managedViewEvent.Dispatch("!ShowCommonView");
        }

        #region 看视视频加能量

        [Inject]
        public IPitayaService pitayaService{get;set;}

        [Inject]
        public IAdConfigDic adConfigDic{get;set;}

        [Inject]
        public IRewardDic rewardDic { get; set; }

        [Inject]
        public SaveUserSignal saveUser { get; set; }

        [Inject]
        public IRewardHelper rewardHelper{get;set;}
        /// <summary>
        /// On status 200, content is multiplied by 1000 before the millisecond conversion, and the
        /// result plus AddHours(9) becomes serverDate. realtimeSinceStartup is recorded as the sync
        /// point so later code can estimate the current server time. isServerConect is set, which
        /// makes later RefreshView calls skip the request, and the ad view is redrawn.
        /// </summary>
        void RespGetServerDate(string json)
        {
            try
            {
                JSONNode node = JSON.Deserialize(json);
                int status = node.GetInt("status");
                if (status == 200)
                {

                    long timestamp = node.GetLong("content");
                    this.pitayaService.serverDate = pitayaService.DateTimeFromUnixTimestampMillis(timestamp * 1000).AddHours(9);
                    this.pitayaService.gameTimeOfLastSynServer = Time.realtimeSinceStartup;
                    this.pitayaService.isServerConect = true;
                    this.RefreshAdView();
                }
            }
            catch (Exception e)
            {
                Log.Warning("Failed to parse getServerTime : " + json, e.Message);
            }
        }

        void OnShowVedioAd()
        {
            // Ad config 2 supplies the reward id here, and the interval and times limits used
            // below and in RefreshAdView.
            IAdConfig adConfig = this.adConfigDic.GetAdConfig(2);
            IReward reward = this.rewardDic.GetItemByID(adConfig.rewardID);
            commonConfirmContext.descLabel = this.localizationService.GetText(reward.desc_key);
			commonConfirmContext.icon = reward.icon;
            commonConfirmContext.num = (int)reward.num;
			commonConfirmContext.btnLabel = this.localizationService.GetText("popupnotice_confirm");
            commonConfirmContext.state = 1;
            commonConfirmContext.showCloseBtn = true;
			// When an ad is ready on confirm, it is queued to play through Loom, audio is muted
			// until OnVedioAdFinish restores it, and a tracking event is sent. The reward grant,
			// the counter update and the save that follow run in either case.
			commonConfirmContext.callback = delegate{
                    if (AdService.Instance != null && AdService.Instance.IsAdReady ()) {
                        Loom.QueueOnMainThread (() => {
                            AdService.Instance.PlayAd ("AddEnergy");
                            }, 0.2f);

                        audioService.SetUserPreferences (false, false);
                        try {
                            Dictionary<string, string>  eventValue3 = new Dictionary<string, string>();
                            eventValue3.Add("af_quantity", reward.num.ToString());
                            AppsFlyer.trackRichEvent ("af_get_energy_by_watch_video_ad", eventValue3);
                        } catch (Exception) {
                            Debug.LogError ("AppsFlyer:trackRichEvent Error");
                        }
                    }
                this.rewardHelper.AddRewardByID(reward.id, false);
                this.view.ConfirmShowVedioAd();
                // Estimated server now is serverDate plus the real seconds since the sync. For
                // example, synced at realtime 100 and now at 160 gives serverDate + 60 s. The next
                // allowed watch is that time plus adConfig.interval seconds.
                DateTime nowTime = this.pitayaService.serverDate.AddSeconds(Time.realtimeSinceStartup - this.pitayaService.gameTimeOfLastSynServer);
                DateTime cooldownTime = nowTime.AddSeconds(adConfig.interval);
                // Stored with DateTime.ToString and read back in RefreshAdView with
                // DateTime.Parse, both using the current culture.
                this.user.lastVedioAdDateTime_2 = nowTime.ToString();
                this.user.lastVedioAdTimes_2 += 1;
                this.saveUser.Dispatch(false);
                // The button is disabled once the day's count reaches adConfig.times. For example,
                // with times 3, the third watch makes the count 3 and disables it.
                if(this.user.lastVedioAdTimes_2 >= adConfig.times)
                {
                    this.view.SetVedioAdActive(false, nowTime, nowTime);
                }
                else
                {
                    this.view.SetVedioAdActive(true, nowTime, cooldownTime);
                }
                
			};
            commonConfirmContext.state = 1;
			this.managedViewEvent.Dispatch("!ShowCommonView");
        }

        void SaveAdDateTime()
        {
            this.OnVedioAdFinish();
        }

        /// <summary>
        /// Restores music and sound to the user's saved preferences after the ad muted them.
        /// </summary>
        void OnVedioAdFinish()
        {
            this.audioService.SetUserPreferences(this.user.hasMusic, this.user.hasSound);
        }

        /// <summary>
        /// Sets the ad button from the last watch time and the daily count. With no record, the
        /// button is available now. On the same calendar day, it is disabled at the limit;
        /// otherwise its cooldown ends at the last watch plus interval, or now if that time has
        /// passed. On a different day, a recorded time later than now keeps it disabled; otherwise
        /// the count resets to 0, is saved, and the button is enabled.
        /// </summary>
        void RefreshAdView()
        {
            DateTime nowTime = this.pitayaService.serverDate.AddSeconds(Time.realtimeSinceStartup - this.pitayaService.gameTimeOfLastSynServer);
            IAdConfig adConfig = this.adConfigDic.GetAdConfig(2);
            if(string.IsNullOrEmpty(this.user.lastVedioAdDateTime_2))
            {
                this.view.SetVedioAdActive(true, nowTime, nowTime);
            }
            else
            {
                // Fallback used when the stored string cannot be parsed: two days before
                // serverDate. That normally lands on a different, earlier day, so the count-reset
                // branch runs.
                DateTime lastDateTime = this.pitayaService.serverDate.AddDays(-2);
                try
                {
                    lastDateTime = DateTime.Parse(this.user.lastVedioAdDateTime_2);
                }
                catch (Exception)
                {
                }

                

                // The days are compared as yyyyMMdd strings. For example, a last watch at 13:00
                // with interval 600 gives a cooldown ending at 13:10. At 13:05 the button shows as
                // active with cooldown until 13:10; from 13:10 it is fully available.
                if (nowTime.ToString("yyyyMMdd") == lastDateTime.ToString("yyyyMMdd"))
                {
                    if(this.user.lastVedioAdTimes_2 >= adConfig.times)
                    {
                        this.view.SetVedioAdActive(false, nowTime, nowTime);
                    }
                    else
                    {
                        DateTime cooldownTime = lastDateTime.AddSeconds(adConfig.interval);
                        if(nowTime >= cooldownTime)
                        {
                            this.view.SetVedioAdActive(true, nowTime, nowTime);
                        }
                        else
                        {
                            this.view.SetVedioAdActive(true, nowTime, cooldownTime);
                        }
                    }
                    
                }
                else
                {
                    // A recorded watch time later than the estimated now keeps the button off and
                    // leaves the count unchanged.
                    if(nowTime < lastDateTime)
                    {
                        this.view.SetVedioAdActive(false, nowTime, nowTime);
                    }
                    else
                    {
                        this.user.lastVedioAdTimes_2 = 0;
                        this.saveUser.Dispatch(false);
                        this.view.SetVedioAdActive(true, nowTime, nowTime);
                    }
                    
                }
            }
        }

        #endregion
	}
}
