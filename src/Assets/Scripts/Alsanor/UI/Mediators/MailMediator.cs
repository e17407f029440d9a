/*
 * Drives the mailbox screen. It loads mails from the server, merges reward mails stored locally on
 * the user, and handles claiming rewards, receiving and returning hearts, and friend notices. View
 * events subscribed in OnRegister send requests through the pitaya service. When a reply carries
 * status 200, the handler removes the mail from mailList and the view, credits the user and
 * dispatches saveUser. Daily heart receipts are capped by a day-of-year and a count kept in
 * PlayerPrefs. OnMail has to fill mailList before GetMail or the batch in OnAll can find any mail.
 */
using System;
using System.Collections.Generic;
using Pitaya.Services;
using UnityEngine;
using Alsanor.Foundation.Json;
using Alsanor.Strange.Mediators;

namespace Alsanor.Hex4 {

	public class MailMediator : Mediator<IMailView> {
		
		/// <summary>
		/// Fallback display name for server mails whose name field is missing or empty.
		/// </summary>
		public const string DEFAULT_NAME = "Sumikko";
		/// <summary>
		/// PlayerPrefs key holding the day of year on which the heart-receive count was last reset.
		/// </summary>
		public const string MAX_RECEIVE_MAIL_DAY = "receive_energy_day";
		/// <summary>
		/// PlayerPrefs key holding how many hearts have been received on the stored day.
		/// </summary>
		public const string MAX_RECEIVE_MAIL_COUNT = "receive_energy_count";
		/// <summary>
		/// Upper bound on mails kept after each load; OnMail trims the oldest ones beyond it.
		/// </summary>
		public const int MAX_MAIL_COUNT = 150;

		/// <summary>
		/// Current mailbox contents, rebuilt by OnMail and shrunk by RemoveMailData; handlers look
		/// mails up here by mid.
		/// </summary>
		private List<MailData> mailList = new List<MailData> ();
		/// <summary>
		/// Lets only the first UpdateMail call use the longer delay.
		/// </summary>
		private bool isFirstUpdate = true;

		[Inject]
		public IUser user { get; set; }

		[Inject]
		public IEnergy energy { get; set; }

		[Inject]
		public SaveUserSignal saveUser { get; set; }

		[Inject]
		public IPitayaService pitaya { get; set; }
		[Inject]
		public IFacebookService facebookService { get; set; }

		[Inject]
		public IImageCachingService imageCachingService { get; set; }

		[Inject]
		public ICommonConfirm commonConfirmContext { get; set; }

		[Inject]
		public UpdateMailSignal updateMail { get; set; }
		[Inject]
		public ForceWorldMapDragSignal forceWorldMapDragSignal{ get; set; }
		[Inject]
		public ILocalMailDic localMailDic { get; set; }

		[Inject]
		public IRewardDic rewardDic { get; set; }

		[Inject]
		public IBoostPurchase boostPurchase {get;set;}

		[Inject]
		public BuyBoostsSignal buyBoost {get;set;}

		[Inject]
		public IBuyBoostsEnvironment buyBoostsEnvironment {get;set;}

		[Inject]
		public TrackBoostSignalCrossContex trackBoostSignal {get;set;}

		[Inject]
		public ISkillDic skillDic {get;set;}

		[Inject]
		public ILevelList levelList {get;set;}

		[Inject]
		public ManagedViewEventSignal managedViewEvent {get;set;}

		[Inject]
		public IAudioService audioService {get;set;}

		[Inject]
		public ILocalizationService localizationService { get; set;}

		[Inject]
		public ISettings settings { get; set;}

		[Inject]
		public INoticeList noticeList { get; set;}

		[Inject]
		public IActivityConfig activityConfig { get; set;}

		[Inject]
		public UpdateEventShopCurrency updateEventCurrency { get; set; }

		[Inject]
		public EscSignal escSignal { get; set;}

		[Inject]
		public IGachaItemDic gachaitemDic { get; set; }

		/// <summary>
		/// Subscribes every view event plus the update and escape signals. It also hands the view
		/// the notice list, activity config, user and localization service. OnRemove undoes the
		/// subscriptions.
		/// </summary>
		public override void OnRegister()
		{
			view.onCancel +=OnCancel;
			view.onMail += OnMail;
			view.onReceiveHeartMail += OnReceiveHeartMail;
			view.onSendHeartMail += OnSendHeartMail;
			view.onReceiveAwardMail += OnReceiveAward;
			view.onAll += OnAll;
			view.onHide += Hide;
			view.onShow += Show;
			view.onEnableMap += OnEnableMap;
			view.onReceiveFriendAddMail += OnReceiveFriendAddMail;
			view.onShowNoticeDetail += OnShowNoticeDetail;
			updateMail.AddListener(UpdateMail);
			view.noticeList = noticeList;
			view.activityConfig = activityConfig;
			view.user = user;
			view.localizationService = localizationService;
			escSignal.AddListener (OnEsc);
			base.OnRegister();
		}
			
		/// <summary>
		/// Reads the stored count without checking the stored day, so callers run
		/// AddReceiveEnergyAcount(0) first to roll the count over on a new day.
		/// </summary>
		int GetReceiveEnergyAcount()
		{
			return PlayerPrefs.GetInt (MAX_RECEIVE_MAIL_COUNT,0);
		}
		/// <summary>
		/// Adds value to today's heart count and returns whether receiving is allowed. If the
		/// stored day is today and the count has reached settings.maxReceiveEnergy, it returns
		/// false and changes nothing. A missing key or another day resets the count to value, e.g.
		/// stored day 40, today 41, value 0 gives day 41, count 0, true. The limit is checked
		/// before adding, so on the same day count 4, limit 5 and value 3 stores 7.
		/// </summary>
		bool AddReceiveEnergyAcount(int value)
		{
			if (PlayerPrefs.HasKey (MAX_RECEIVE_MAIL_DAY)) {
				if (PlayerPrefs.GetInt (MAX_RECEIVE_MAIL_DAY) ==DateTime.Now.DayOfYear) {
					int tatalcount = PlayerPrefs.GetInt (MAX_RECEIVE_MAIL_COUNT, 0);
					if (tatalcount >= settings.maxReceiveEnergy) {
						return false;
					} else {
						PlayerPrefs.SetInt (MAX_RECEIVE_MAIL_COUNT, tatalcount + value);
						PlayerPrefs.Save ();
						return true;
					}
				}
			}
			PlayerPrefs.SetInt (MAX_RECEIVE_MAIL_DAY, DateTime.Now.DayOfYear);
			PlayerPrefs.SetInt (MAX_RECEIVE_MAIL_COUNT, value);
			PlayerPrefs.Save ();
			return true;
		}
		public override void OnRemove()
		{
			view.onCancel -= OnCancel;
			view.onMail -= OnMail;
			view.onReceiveHeartMail -= OnReceiveHeartMail;
			view.onSendHeartMail -= OnSendHeartMail;
			view.onAll -= OnAll;
			view.onHide -= Hide;
			view.onShow -= Show;
			view.onEnableMap -=OnEnableMap;
			view.onReceiveAwardMail -= OnReceiveAward;
			view.onReceiveFriendAddMail -= OnReceiveFriendAddMail;
			view.onShowNoticeDetail -= OnShowNoticeDetail;
			updateMail.RemoveListener(UpdateMail);
			base.OnRemove();
			escSignal.RemoveListener (OnEsc);
		}
		void OnEsc()
		{
			view.OnEsc ();
		}
		/// <summary>
		/// Plays the mailbox sound and shows the one-tap collect button only when
		/// settings.oneTapReceiveMail is positive.
		/// </summary>
		protected void Show()
		{
			audioService.Play(AudioId.MailBoxOpen, true);
			view.SetOneTapBtn (settings.oneTapReceiveMail > 0);
		}

		protected void Hide()
		{
			audioService.Play(AudioId.MailBoxOpen, true);
		}

		void OnCancel()
		{
			managedViewEvent.Dispatch ("!Cancel");
		}
			
		/// <summary>
		/// Appends a MailData for each local mail id stored on the user. Ids that GetLocalMail
		/// cannot resolve are skipped. An exception from a malformed id ends the loop, keeping the
		/// mails added so far.
		/// </summary>
		private void AddAllLocalMail()
		{
			List<string> lmids = user.localMail;
			if (lmids == null) {
				return;
			}
			try {
				foreach (string lmid in lmids) {
					MailData mdata = GetLocalMail (lmid);
					if (mdata != null) {
						mailList.Add (mdata);
					}
				}
			} catch (Exception) {
			}
		}
		/// <summary>
		/// Two notice ids open their own popups. Any other notice is stored in
		/// noticeList.showNotice before the generic notice popup is dispatched.
		/// </summary>
		void OnShowNoticeDetail(INotice notice)
		{
			if (notice.id == 1001) {
				managedViewEvent.Dispatch("!ShowPopupCheckIn");
				return;
			} else if (notice.id == 1002) {
				managedViewEvent.Dispatch("!ShowContinousLoginBonus");
				return;
			}
			noticeList.showNotice = notice;
			managedViewEvent.Dispatch("!ShowPopupNotice");
		}


		/// <summary>
		/// Builds a reward MailData from an id of the form key&amp;time or key&amp;time&amp;count,
		/// split on '&amp;'. The key selects the local mail definition and then its reward; if
		/// either is missing the result is null. Example: "k&amp;500&amp;3" gives time 500 and num
		/// 3, and a positive num later replaces the reward amount. A missing time part or a
		/// non-numeric part throws.
		/// </summary>
		MailData GetLocalMail(string mid)
		{
			string[] strInfo = mid.Split ("&".ToCharArray ());
			string key_word = strInfo [0];
			int receive_time = int.Parse (strInfo [1]);
			int number = 0;
			if (strInfo.Length > 2)
				number = int.Parse (strInfo [2]);
			LocalMailData localMail = localMailDic.GetMailByID (key_word);
			if (localMail == null) {
				return null;
			}
			IReward reward = rewardDic.GetItemByID (localMail.reward_id);
			if (reward == null) {
				Debug.LogError ("GetLocalMail error: can't get local mail reward by key_word=" + key_word + " localMail.reward_id=" + localMail.reward_id);
				return null;
			}

			MailData mdata = new MailData ();
			mdata.local = true;
			mdata.mid = mid;
			mdata.time = receive_time;
			mdata.type = "reward";
			mdata.desc = localizationService.GetText (localMail.desc_key);
			mdata.showName = localizationService.GetText (localMail.title_key);
			mdata.num = number;
			mdata.avatar = string.Empty;
			mdata.reward = reward;
			return mdata;
		}

		/// <summary>
		/// Resets the shared confirm context and shows the daily energy-limit popup.
		/// </summary>
		void ShowUptoEnergyLimit()
		{
			commonConfirmContext.Reset ();
			commonConfirmContext.descLabel = localizationService.GetText ("mail_max_energy_limit");
			commonConfirmContext.titleLabel = string.Empty;
			commonConfirmContext.state = CommonViewState.ConfirmEnergyLimitState;
			managedViewEvent.Dispatch("!ShowCommonView");
		}
		/// <summary>
		/// Claims every mail at once. Heart mails are collected into a comma-separated mid list
		/// only while today's count plus the hearts taken stays under the limit. Ask-heart mails
		/// are collected so that a heart goes back to each sender. The two batches are separate
		/// requests, and each batch is removed locally only after its own status 200 reply. Mails
		/// of other types stay in place.
		/// </summary>
		void OnAll()
		{
			if (mailList.Count == 0) {
				return;
			}
			int allReceiveHeart = 0;
            string mids = string.Empty; 
            string send_heart_user_ids = string.Empty; 
            string send_heart_mids = string.Empty;

			// Rolls the count over on a new day before reading it. When the limit is already
			// reached, the popup shows but the ask-heart replies still go out.
			AddReceiveEnergyAcount (0);
			int totalcount = GetReceiveEnergyAcount ();
			if (totalcount >= settings.maxReceiveEnergy) {
				ShowUptoEnergyLimit ();
			}

            List<MailData> receiveMails = new List<MailData>();
            List<MailData> sendHeartMails = new List<MailData>();

            for (int i = 0; i < mailList.Count; i++) {
				MailData mdata = mailList [i];
				if (mdata.type == Mail_Type.heart) {
					// Example: count 3, limit 5, four heart mails. The first two pass (3+0 and 3+1
					// are under 5), and later ones fail at 3+2, so two are claimed and two stay.
					if (totalcount + allReceiveHeart < settings.maxReceiveEnergy) {
						if (!string.IsNullOrEmpty (mids))
							mids += ",";
						mids += mdata.mid;
						allReceiveHeart++;
                        receiveMails.Add(mdata);
					}
				} else if (mdata.type == Mail_Type.ask_heart)
                {
                    if (!string.IsNullOrEmpty(send_heart_user_ids))
                        send_heart_user_ids += ",";
                    if (!string.IsNullOrEmpty(send_heart_mids))
                        send_heart_mids += ",";
                    send_heart_user_ids += mdata.sender;
                    send_heart_mids += mdata.mid;

                    sendHeartMails.Add(mdata);
                }
			}

			if (!string.IsNullOrEmpty (mids)) {
				// The callback uses the receiveMails list and allReceiveHeart count built above,
				// so the reply credits exactly the hearts that were requested.
				pitaya.recieveMail (mids, (json) => {
					try {
						JSONNode data = JSON.Deserialize(json);
						int status = data.GetInt("status", (int)0);
						if (status == 200) 
                        {
							MailData deletedMdata;
                            int j = 0;
                            for (j = 0; j < receiveMails.Count; j++)
                            {
                                deletedMdata = receiveMails[j];
                                RemoveMailData(deletedMdata);
                                view.RemoveMail(deletedMdata.mid);
                                view.RefrushMailNum(mailList.Count);
                            }

							// Energy is credited once for the whole batch, and the same number is
							// added to today's count.
							user.energy = user.energy + allReceiveHeart;
							saveUser.Dispatch(false);
							AddReceiveEnergyAcount (allReceiveHeart);
							allReceiveHeart = 0;
							view.RepositionList ();
						}
					} catch (Exception exception) {
						Log.Warning ("Failed to receive all data: " + json, exception.Message);
						ShowNetworkdError ();
					}
					return;
				});
			}
            if(!string.IsNullOrEmpty(send_heart_user_ids))
            {
                // One request sends a heart to every collected sender. On success,
                // DeleteSendHeartMail clears the ask mails on the server and locally.
                pitaya.sendMail(Mail_Type.heart, send_heart_user_ids, 1, (json) =>
                {
                    try
                    {
                        JSONNode data = JSON.Deserialize(json);
                        int status = data.GetInt("status", (int)0);
                        if (status == 200)
                        {
                            DeleteSendHeartMail(send_heart_mids, sendHeartMails);
                        }
                    }
                    catch (Exception exception)
                    {
                        Log.Warning("Failed to receive all data: " + json, exception.Message);
                    }
                    return;
                });
            }
            audioService.Play(AudioId.MailRecive, true);
		}

		/// <summary>
		/// Claims a reward mail. A server mail is credited only after a status 200 reply and only
		/// if it was still in mailList, so a repeated reply for the same mail grants nothing. A
		/// local mail has no server copy and is credited and removed at once.
		/// </summary>
		void OnReceiveAward(MailData mailData)
		{
			if (!mailData.local) {
				pitaya.recieveMail (mailData.mid, (json) => 
				{
					try {
						JSONNode data = JSON.Deserialize (json);
						int status = data.GetInt ("status", (int)0);
						if (status == 200) 
						{
							view.RemoveMail (mailData.mid);
							if (RemoveMailData (mailData)) {
								OnReceiveAwardWithConfirm (mailData, true);
							}
						}
					} catch (Exception exception) {
						Log.Warning ("Failed to OnReceiveMail " + json, exception.Message);
						ShowNetworkdError ();
					}
					return;
				});
			} else {
				OnReceiveAwardWithConfirm (mailData, true);
				view.RemoveMail (mailData.mid);
				RemoveMailData (mailData);
			}
		}

		/// <summary>
		/// Network-failure popup shown by request callbacks whose reply cannot be parsed.
		/// </summary>
		void ShowNetworkdError()
		{
			commonConfirmContext.descLabel = localizationService.GetText ("network_connect_fail");
			commonConfirmContext.state = CommonViewState.ConfirmNetConnectState;
			managedViewEvent.Dispatch ("!ShowCommonView");
		}

		/// <summary>
		/// Credits one mail's reward to the user by reward type, then saves. For local mails, a
		/// positive num replaces the reward amount and the id is removed from the user. A two-part
		/// id whose key settings marks as a new-user mail is appended to newUserGotLocalMails with
		/// a ';' separator. Unless a branch clears showConfirm, a generic confirm popup with icon
		/// and amount follows.
		/// </summary>
		void OnReceiveAwardWithConfirm(MailData mailData, bool showConfirm)
		{
			IReward reward = mailData.reward;
			int amount = reward.num;
			if (mailData.local) {
				if (mailData.num > 0)
					amount = mailData.num;

				user.RemoveLocalMail (mailData.mid);

				string[] strInfo = mailData.mid.Trim ().Split (new char[]{ '&' });
				if (strInfo.Length == 2 && settings.IsNewUserLocalMail (strInfo [0])) {
					user.newUserGotLocalMails += strInfo [0] + ";";
				}
			}

			if (reward.type == RewardType.Reward_Type_Diamond) {
				pitaya.syncEcnomicLaw (user.HandleCurrency (amount, false), "MailR" + reward.id);
			} else if (reward.type == RewardType.Reward_Type_Energy) {
				user.energy = user.energy + amount;
			} else if (reward.type == RewardType.Reward_Type_FriendPoint) {
				user.friendPoint+=amount;
			} else if (reward.type == RewardType.Reward_Send_Gift) {
				user.friendPoint+=amount;
			}else if (reward.type == RewardType.Reward_Type_Coin) {
				pitaya.syncEcnomicLaw(user.HandleCoin(0, 0, amount), "MailR" + reward.id);
			} else if (reward.type == RewardType.Reward_Type_Common_Ticket) {
				user.gachaData.gachaTicket += amount;
			} else if (Reward.IsSpecialTicket(reward.type)) {
				user.gachaData.AddSpeiciTicket(reward.type, amount);
			}else if (reward.type == 21 || reward.type == 81 || reward.type == 78) {
				user.eventShopData.AddEventCurrency (reward.type, amount);
                updateEventCurrency.Dispatch();
			} else if (reward.type == RewardType.Reward_Type_Add_Heart_Limit) {
				user.add_heart_limit += amount;
			} else if (RewardHelper.IsInfiniteHeart(reward.type)) {
				// The value from GetInfiniteHeartMinutes is passed straight to
				// AddInfiniteHeartEndDateTime.
				int hours = ModelInstance.Instance.infiniteItemList.GetInfiniteHeartMinutes(reward.type);
				user.AddInfiniteHeartEndDateTime (hours);
			} else if (RewardHelper.IsAvatarHead(reward.type)) {
				// Avatar heads show their own popup, so the generic one at the end is skipped. The
				// head id is the type modulo 1000, e.g. 12005 gives 5.
				showConfirm = false;
				user.AddGiftHead(reward.type % 1000);
				commonConfirmContext.Reset();
				commonConfirmContext.descLabel = localizationService.GetText(reward.desc_key);
				commonConfirmContext.icon = reward.icon;
				commonConfirmContext.num = amount;
				commonConfirmContext.btnLabel = localizationService.GetText("code_ok");
				commonConfirmContext.state = CommonViewState.ConfirmState;
				managedViewEvent.Dispatch("!ShowCommonView");
			}
			else if(RewardHelper.IsAvatarBanner(reward.type))
			{
				// Banners are stored once per type string, so a duplicate reward adds nothing but
				// still shows the popup.
				showConfirm = false;
				if(!user.totalBanners.Contains(reward.type.ToString()))
				{
					user.totalBanners.Add(reward.type.ToString());
				}
				commonConfirmContext.Reset();
				commonConfirmContext.descLabel = localizationService.GetText(reward.desc_key);
				commonConfirmContext.icon = reward.icon;
				commonConfirmContext.num = amount;
				commonConfirmContext.btnLabel = localizationService.GetText("code_ok");
				commonConfirmContext.state = CommonViewState.ConfirmState;
				managedViewEvent.Dispatch("!ShowCommonView");
			}
			else if (reward.type == RewardType.Reward_Type_Gacha_Item) {
				// The item id is parsed from reward.item. An item the user already owns, or an id
				// not above 0, is not added, and an item with no theme is only logged.
				int itemId = int.Parse (reward.item);
				List<int>items = user.gachaData.GetAllItems ();
				if (itemId > 0 && !items.Contains(itemId)) {
					int themeId = gachaitemDic.GetThemeIDByID (itemId);
					if (themeId >= 0) {
						user.gachaData.AddGachaItemOfPool (themeId, itemId);
					} else {
						Debug.LogError ("Mail avatar item has no pool ,item id is " + itemId);
					}
				}
			}
			else if (reward.type > 100)
			{
				buyBoostsEnvironment.completeHandler = null;
				boostPurchase.type = (BoostType)reward.type;
				buyBoost.Dispatch(amount, false);
			}

			saveUser.Dispatch (false);
			if(!showConfirm) {
				return;
			}
			commonConfirmContext.Reset();
			commonConfirmContext.descLabel = localizationService.GetText(reward.desc_key);
			commonConfirmContext.icon = reward.icon;
			commonConfirmContext.num = amount;
			commonConfirmContext.btnLabel = localizationService.GetText("code_ok");
			commonConfirmContext.state = CommonViewState.ConfirmState;

			managedViewEvent.Dispatch("!ShowCommonView");
		}

		/// <summary>
		/// Builds a boost tracking record priced at the skill's cost_1, or 0 when no skill matches,
		/// and dispatches it.
		/// </summary>
		private void AddBoostTrack(BoostType type)
		{
			ISkill skill = skillDic.getSkillByID ((int)type);
			BoostData temp = user.boosts [type];
			int prev = temp.amount;
			TrackBoosts.TrackBoostData track;
			track = new TrackBoosts.TrackBoostData ()
			{
				action_made = "reward",
				boost_name = type.ToString(),
				price = skill==null?0:skill.cost_1,
				currency_type = "diamonds"
			};
			trackBoostSignal.Dispatch (track);
		}

		/// <summary>
		/// AddReceiveEnergyAcount(0) serves as both the day rollover and the daily-limit check. On
		/// a status 200 reply the mail leaves the view. Energy is credited only if the mail was
		/// still in mailList, while today's count rises by one either way.
		/// </summary>
		void OnReceiveHeartMail(string mid)
		{
			if (AddReceiveEnergyAcount (0)) {
				pitaya.recieveMail (mid, (json) => {
					try {
						JSONNode data = JSON.Deserialize (json);
						int status = data.GetInt ("status", (int)0);
						if (status == 200) {
							view.RemoveMail (mid);
							if (RemoveMailData (GetMail (mid))) {
								user.energy = user.energy + 1;
								saveUser.Dispatch (false);
							}
							AddReceiveEnergyAcount (1);
						}
					} catch (Exception exception) {
						Log.Warning ("Failed to receive Mail data: " + json, exception.Message);
						ShowNetworkdError ();
					}
					return;
				});
			} else {
				ShowUptoEnergyLimit ();
			}
		}
		/// <summary>
		/// Sends one heart to fid. On success, the answered ask mail goes to DeleteSendHeartMail so
		/// it is cleared on the server and locally.
		/// </summary>
		void OnSendHeartMail(string mid, string fid) {
			pitaya.sendMail("heart",fid,1, (json) => {
				try {
					JSONNode data = JSON.Deserialize(json);
					int status = data.GetInt("status", (int)0);
					if (status == 200)
                    {
                        List<MailData> mails = new List<MailData>();
                        mails.Add(GetMail(mid));
                        DeleteSendHeartMail(mid, mails);
					}
				} catch (Exception exception) {
					Log.Warning("Failed to send Mail data: " + json, exception.Message);
					ShowNetworkdError();
				}
				return;
			});
		}

		/// <summary>
		/// Acknowledges the mail on the server without waiting for a reply, removes it locally at
		/// once, and shows the friend-added notice.
		/// </summary>
		void OnReceiveFriendAddMail(MailData mailData)
		{
			JSONNode giftinfo = JSON.Deserialize (mailData.giftJson);

			pitaya.recieveMail (mailData.mid, null);
			view.RemoveMail (mailData.mid);
			RemoveMailData (mailData);
				
			commonConfirmContext.descLabel = localizationService.GetText("popup_friend_add_notice");
			commonConfirmContext.icon = "friend_illust";
			commonConfirmContext.state = CommonViewState.FriendNoticState;
			commonConfirmContext.callback = null;
			managedViewEvent.Dispatch("!ShowCommonView");
		}

        /// <summary>
        /// Marks the comma-separated mids as received on the server. On status 200 it removes each
        /// listed mail and refreshes the count shown.
        /// </summary>
        void DeleteSendHeartMail(string mids,List<MailData> send_heart_mails)
        {
            pitaya.recieveMail(mids, (json) =>
            {
                try
                {
                    JSONNode data = JSON.Deserialize(json);
                    int status = data.GetInt("status", (int)0);
                    if (status == 200)
                    {
                        int ds = 0;
                        for (ds = 0; ds < send_heart_mails.Count; ds++)
                        {
                            MailData sendHeartMail = send_heart_mails[ds];
                            RemoveMailData(sendHeartMail);
                            view.RemoveMail(sendHeartMail.mid);
                            view.RefrushMailNum(mailList.Count);
                        }
                    }
                }
                catch (Exception exception)
                {
                    Log.Warning("Failed to DeleteSendHeartMail: " + json, exception.Message);
                    ShowNetworkdError();
                }
                return;
            });
        }

        /// <summary>
        /// Linear search by mid; returns the first match or null.
        /// </summary>
        MailData GetMail(string mid) {
			int i = 0;
			for (i = 0; i < mailList.Count; i++) {
				MailData mdata = mailList [i];
				if (mdata.mid == mid) {
					return mdata;
				} 
			}
			return null;
		}

		/// <summary>
		/// Returns true only when the mail was present, which callers use to credit a reward at
		/// most once.
		/// </summary>
		bool RemoveMailData(MailData mdata)
		{
			if (mailList.Contains (mdata)) {
				mailList.Remove (mdata);
				return true;
			}
			return false;
		}
		/// <summary>
		/// Reloads the mailbox from the server, replacing mailList and the view's items only on a
		/// status 200 reply.
		/// </summary>
		void OnMail()
		{
			pitaya.getMailList ((json) => {
				try {
					JSONNode data = JSON.Deserialize (json);
					int status = data.GetInt ("status", (int)0);
					if (status == 200) {
						mailList.Clear ();
						JSONArray content = data.GetCollection ("content", null);
						MailData mdata = null;
						view.Clear ();
						string type = string.Empty;
						foreach (JSONNode node in content) {
							type = node.GetString ("type", null);
							if (Mail_Type.reward == type) {
								// Server reward mails reuse the local definition by key, and "&0"
								// gives GetLocalMail a time part. Time, mid and local are then
								// overwritten from the server node below. Keys without a
								// definition are skipped.
								mdata = GetLocalMail (node.GetString ("local_mid", "null") + "&0");
								if (mdata == null) {
									continue;
								}
							} else {
								mdata = new MailData ();
								mdata.type = type;
								mdata.opened = node.GetBoolean ("opened", false);
								mdata.sender = node.GetString ("sender", null);
								mdata.name = node.GetString ("name", null);
								if (string.IsNullOrEmpty (mdata.name))
									mdata.name = DEFAULT_NAME;
								mdata.showName = GetNameByMailType (mdata.type, mdata.name);
								mdata.desc = GetDescByType (mdata.type, mdata.name);
								mdata.avatar = node.GetString ("avatar", null);
								mdata.num = node.GetInt ("num", 0);
								// A missing gift field becomes a gift of type 0 and amount 0.
								mdata.giftJson = node.GetString ("gift", "{\"type\":0,\"amount\":0}");
							}
							mdata.type = type;
							mdata.local = false;
							mdata.mid = node.GetString ("mid", null);
							mdata.time = node.GetInt ("time", 0);
							mailList.Add (mdata);
						}
						// Local mails are merged after server mails, then the whole list is sorted
						// newest first by time.
						AddAllLocalMail ();
						mailList.Sort ((MailData a, MailData b) => {
							return b.time.CompareTo (a.time);
						});

						string receiveMids = string.Empty;
						// Drops the oldest mails until MAX_MAIL_COUNT remain, e.g. 153 mails lose
						// the last three. Dropped server mails are joined into one mid list to
						// acknowledge. Dropped local mails are removed from the user, and new-user
						// keys are recorded as in OnReceiveAwardWithConfirm.
						while (mailList.Count > MAX_MAIL_COUNT) {
							MailData deleteData = mailList [mailList.Count - 1];
							if (!deleteData.local) {
								if (!string.IsNullOrEmpty (receiveMids))
									receiveMids += ",";
								receiveMids += deleteData.mid;
							} else {
								user.RemoveLocalMail (deleteData.mid);
								string[] strInfo = deleteData.mid.Trim ().Split (new char[]{ '&' });
								if (strInfo.Length == 2 && settings.IsNewUserLocalMail (strInfo [0])) {
									user.newUserGotLocalMails += strInfo [0] + ";";
								}
							}
							mailList.Remove (deleteData);
						}
						if (!string.IsNullOrEmpty (receiveMids)) {
							// The acknowledgement is queued on the main thread with a one-second
							// delay, and its reply is ignored.
							Loom.QueueOnMainThread (() => {
								pitaya.recieveMail (receiveMids, null);
							}, 1f);
						}

						for (int i = 0; i < mailList.Count; i++) {
							mdata = mailList [i];
							view.AddItem (mdata, imageCachingService,user);
						}
						view.RefrushMailNum (mailList.Count);
					}
				} catch (Exception exception) {
					Log.Warning ("Failed to load Mail data: " + json, exception.Message);
				}
				return;
			});
		}

		/// <summary>
		/// Reloads through OnMail on the main thread after 0.3 seconds the first time and 0.2
		/// seconds after that.
		/// </summary>
		void UpdateMail()
		{
			if (isFirstUpdate) {
				Loom.QueueOnMainThread (OnMail, 0.3f);
			} else {
				Loom.QueueOnMainThread (OnMail, 0.2f);
			}
			isFirstUpdate = false;
		}
			
		/// <summary>
		/// Friend and reward mails show the localized system title; other mails show the sender
		/// name.
		/// </summary>
		string GetNameByMailType(string type,string name)
		{
			switch (type) {
			case Mail_Type.friend:
				return localizationService.GetText ("mail_system_title");
			case Mail_Type.reward:
				return localizationService.GetText("mail_system_title");
			default:
				return name;
			}
		}

		/// <summary>
		/// Ask-heart, heart and friend mails get localized text, with the friend text filled in
		/// with the name. Other types get an empty description.
		/// </summary>
		string GetDescByType(string type,string name)
		{
			if (type == Mail_Type.ask_heart) {
				return localizationService.GetText ("mailbox_askenergy");
			} else if (type == Mail_Type.heart) {
				return localizationService.GetText ("mailbox_getenergy");
			}else if (type == Mail_Type.friend) {
				return localizationService.GetText ("mail_addfriend_desc",name);
			}
			return string.Empty;
		}

		/// <summary>
		/// Forwards the view's map-drag toggle, tagged with this screen's source name.
		/// </summary>
		void OnEnableMap(bool value)
		{
			forceWorldMapDragSignal.Dispatch (value, "Mail");
		}
	}
}
