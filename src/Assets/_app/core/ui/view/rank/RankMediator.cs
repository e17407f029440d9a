/*
 * Drives the friend ranking screen. It turns view events into service calls and screen navigation,
 * then writes server replies back into the view and into shared user and UI state. WireUp
 * subscribes handlers to view events, Facebook login and three signals, and TearDown removes them,
 * so any handler added to one must be added to the other. Rank data flows from getData through
 * pitaya.getRankList into LoadDataCallback, which merges official accounts, sorts and ranks before
 * redrawing. Invited-friend data is fetched at most once per RefreshView, guarded by
 * isInviteDataUpdated.
 */
using System;
using System.Collections.Generic;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;
using Alsanor.Foundation.Json;
using Pitaya.Services;

namespace Alsanor.Hex4
{
	public class RankMediator : ManagedMediator<IRankView>
	{
		/// <summary>
		/// Set before the invited-friend request is sent and cleared only by RefreshView or a
		/// non-200 reply, so repeated Invite or Search clicks send one request.
		/// </summary>
		private bool isInviteDataUpdated = false;
		/// <summary>
		/// Uid of the friend awaiting delete confirmation, written by OnDeleteFriend and read later
		/// by ConfirmDeleteFriend; a second delete request before confirming overwrites it.
		/// </summary>
		private string currentProcessUID = string.Empty;
		/// <summary>
		/// Uid of the last heart recipient, used as the key into user.friend_send_cd.
		/// </summary>
		private string send_heart_id;

		[Inject]
		public IUser user{ get; set; }

		[Inject]
		public SaveUserSignal saveUser{ get; set; }

		[Inject]
		public Pitaya.Services.IPitayaService pitaya{get;set;}

		[Inject]
		public IFacebookService facebookService {get;set;}

		[Inject]
		public IImageCachingService imageCachingService { get; set; }

		[Inject]
		public UpdateInviteFriendDataSignal updateInviteData{ get; set; }

		[Inject]
		public ICommonConfirm commonConfirmContext { get; set; }

		[Inject]
		public MissionDoneSignal missionDone { get; set; }

		[Inject]
		public ISettings settings { get; set; }

		[Inject]
		public IUIState uiState { get; set; }

		[Inject]
		public RenameSignal renameSignal { get; set; }
		
		[Inject]
		public RankBannerSetSignal rankBannerSet { get; set; }

		protected override void WireUp()
		{
			view.onCancel += OnCancel;
			view.onInvite += OnInvite;
			view.onNextPage += OnNextPage;
			view.onLastPage += OnLastPage;
			view.onLoadData += OnLoadData;
			view.onUpdateInviteData += OnUpdateInviteData;
			view.onSearch += OnSearch;
			view.onInputCode += OnInputCode;	
			view.onSendHeart += OnSendHeart;
			view.onReceiveHeart += OnReceiveHeart;
			view.onDeleteFriend += OnDeleteFriend;
			view.onFacebookLogin += OnFacebookLogin;
			view.onBannerSetting += OnClickBannerSetting;
			facebookService.onLogin += UpdateLoginLabel;
			updateInviteData.AddListener(RefreshInviteCodeBt);
			renameSignal.AddListener (OnRename);
			rankBannerSet.AddListener (OnRankBannerSet);
		}

		protected override void OnEsc()
		{
			base.OnEsc();
			view.OnEsc();
		}

		protected override void TearDown()
		{
			view.onCancel -= OnCancel;
			view.onInvite -= OnInvite;
			view.onNextPage -= OnNextPage;
			view.onLastPage -= OnLastPage;
			view.onLoadData -= OnLoadData;
			view.onUpdateInviteData -= OnUpdateInviteData;
			view.onSearch -= OnSearch;
			view.onInputCode -= OnInputCode;
			view.onSendHeart -= OnSendHeart;
			view.onReceiveHeart -= OnReceiveHeart;
			view.onDeleteFriend -= OnDeleteFriend;
			view.onFacebookLogin -= OnFacebookLogin;
			facebookService.onLogin -= UpdateLoginLabel;
			view.onBannerSetting -= OnClickBannerSetting;
			updateInviteData.RemoveListener(RefreshInviteCodeBt);
			renameSignal.RemoveListener (OnRename);
			rankBannerSet.RemoveListener (OnRankBannerSet);
		}

		/// <summary>
		/// Applies the banner only when pitaya returns a non-empty user id; with null id data or an
		/// empty id the call does nothing.
		/// </summary>
		void OnRankBannerSet (string bannerID)
		{
			string userID = string.Empty;
			Pitaya.Services.PitayaUserIDData id_data = pitaya.GetPitayaUserIDData ();
			if (id_data != null && !string.IsNullOrEmpty (id_data.user_id)) 
			{
				userID = id_data.user_id;
			}

			if (string.IsNullOrEmpty(userID)) 
			{
				return;
			}

			view.SetRankBanner (bannerID, userID);
		}

		/// <summary>
		/// Resets the invite guard so the next Invite or Search refetches, fills static view
		/// fields, then starts the delayed invite-count request and the rename check.
		/// </summary>
		public override void RefreshView()
		{
			base.RefreshView();
			audioService.Play(AudioId.MenuAppearance);

			isInviteDataUpdated = false;

			view.send_interval = settings.friend_send_heart_interval;

			view.friendPoint = user.friendPoint.ToString();

			RefreshInviteCodeBt();
			
			view.Refresh();

			// Shows zero progress until GetInviteCountCBK replaces it with the server count.
			view.SetInviteProgress(0, settings.inviteGift, localizationService);
			Loom.QueueOnMainThread (() => {
				pitaya.getInviteCount((string json) => { GetInviteCountCBK(json); });
			}, 0.4f);
			CheckRename ();
		}

		/// <summary>
		/// Prompts once for a name when it is empty or still the localized default; the flag is set
		/// and saved before settings opens with uiState.rename, so later refreshes skip the prompt.
		/// </summary>
		void CheckRename ()
		{
			string defaultName = localizationService.GetText ("common_new_defaultname");
			if (string.IsNullOrEmpty (user.userName) || defaultName == user.userName) 
			{
				if (!user.IsSetFlag (UserFlag.ShowRename)) 
				{
					Loom.QueueOnMainThread (() => {
						
						user.SetFlag(UserFlag.ShowRename);
						saveUser.Dispatch(true);
						uiState.rename = true;
						managedViewEvent.Dispatch ("!ShowSettings");
					},0.8f);
				}
			}
		}

		public void OnRename ()
		{
			getData ();
		}

		public void RefreshInviteCodeBt()
		{
			// The first argument is true when the app version is not above settings.maxVersion,
			// e.g. "1.2.3" against "1.3.0" gives 2 - 3 = -1, so the button is shown.
			view.ShowInputCodeBt(CompareVersion(BuildEnvironmentConfig.current.appVersion.Split('.'), settings.maxVersion.Split('.')) <= 0, user.IsSetFlag(UserFlag.Invited));
		}

		/// <summary>
		/// Only a status 200 reply updates the progress bar and uiState; other statuses are ignored
		/// and parse errors are logged with the raw reply.
		/// </summary>
		private void GetInviteCountCBK(string json)
		{
			try
			{
				JSONNode result = JSON.Deserialize(json);
				int status = result.GetInt("status", 0);
				if(status == 200)
				{
					int invite_num = result.GetInt("count", 0);
					view.SetInviteProgress(invite_num, settings.inviteGift, localizationService);
					uiState.rankState.inviteFriendsNum = invite_num;
				}
			}
			catch(Exception e)
			{
				Log.Warning("Failed to load Invite count: " + json, e.Message);
			}
		}

		private void UpdateInviteFriend()
		{
		}

		/// <summary>
		/// Compares dot-split versions numerically segment by segment and returns the first
		/// non-zero difference, so "1.10" against "1.9" gives 10 - 9 = 1. Arrays of different
		/// lengths return -1 whatever their values, and a non-numeric segment makes int.Parse throw
		/// FormatException to the caller.
		/// </summary>
		private int CompareVersion(string[] verA, string[] verB)
		{
			int ret = 0;

			if(verA.Length != verB.Length)
			{
				return -1;
			}

			for(int i = 0; i < verA.Length; i++)
			{
				ret = int.Parse(verA[i]) - int.Parse(verB[i]);
				if(ret != 0)
					return ret;
			}
			return 0;
		}

		private void OnCancel()
		{
			audioService.Play(AudioId.NeutralButton);
			managedViewEvent.Dispatch("!Cancel");
		}

		private void OnInvite()
		{
			OnUpdateInviteData();
			managedViewEvent.Dispatch("!ShowShare");
		}

		private void OnNextPage()
		{
			view.PageNum++;
			view.RefreshFriends(imageCachingService, user, facebookService.state, user.friend_send_cd);
		}

		/// <summary>
		/// Clamping keeps the page at 1 or more before the friend list is redrawn.
		/// </summary>
		private void OnLastPage()
		{
			view.PageNum--;
			if(view.PageNum <= 0)
			{
				view.PageNum = 1;
			}
			view.RefreshFriends(imageCachingService, user, facebookService.state, user.friend_send_cd);
		}

		public void OnLoadData()
		{
			getData();
		}

		/// <summary>
		/// Rebuilds the whole friend list from a rank reply and resets paging to the first page.
		/// Any deserialize or list-building error, including null content, is caught by the outer
		/// handler and logged.
		/// </summary>
		public void LoadDataCallback(string json)
		{
			try
			{
				RankData ret = JSON.Deserialize<RankData>(json);
				
				// 页码清1
				view.PageNum = 1;
				view.friends = new List<FriendData>(ret.content);

				//「新增增官方账号」
				if(!string.IsNullOrEmpty(user.officalAcount1))
				{
					FriendData officalAcount = new FriendData();
					officalAcount.name = settings.officalAccout1_name;
					officalAcount.uid = user.officalAcount1;
					officalAcount.stars = settings.officalAccout1_star;
					officalAcount.rank = 0;
					officalAcount.fb_id = null;
					officalAcount.level = settings.officalAccout1_level;
					officalAcount.is_local = false;
					officalAcount.avatar = settings.officalAccout1_avatar;
					officalAcount.banner = settings.officialAccout1_bg;
					view.friends.Insert(0, officalAcount);
				}
				if(!string.IsNullOrEmpty(user.officalAcount2))
				{
					FriendData officalAcount = new FriendData();
					officalAcount.name = settings.officalAccout2_name;
					officalAcount.uid = user.officalAcount2;
					officalAcount.stars = settings.officalAccout2_star;
					officalAcount.rank = 0;
					officalAcount.fb_id = null;
					officalAcount.level = settings.officalAccout2_level;
					officalAcount.is_local = false;
					officalAcount.avatar = settings.officalAccout2_avatar;
					officalAcount.banner = settings.officialAccout2_bg;
					view.friends.Insert(0, officalAcount);
				}
				// Ids in the user's list that settings.officialAccouts does not contain are
				// skipped; the found index selects the matching entry in each parallel settings
				// list.
				for(int i = 0; i < user.officialAccouts.Count; ++i)
				{
					FriendData officalAcount = new FriendData();
					string id = user.officialAccouts[i];
					int idx = settings.officialAccouts.IndexOf(id);
					if(idx < 0)
						continue;
					officalAcount.name = settings.officialAccout_names[idx];
					officalAcount.uid = id;
					officalAcount.stars = settings.officialAccout_stars[idx];
					officalAcount.rank = 0;
					officalAcount.fb_id = null;
					officalAcount.level = settings.officialAccout_levels[idx];
					officalAcount.is_local = false;
					officalAcount.avatar = settings.officialAccout_avatars[idx];
					officalAcount.banner = settings.officialAccouts_bg[idx];
					view.friends.Insert(0, officalAcount);
				}

				//在这里按星星排序
				if(view.friends.Count > 0)
				{
					// Sorts by stars, highest first. List.Sort is not stable, so friends with
					// equal stars may change order between loads.
					view.friends.Sort(delegate(FriendData A , FriendData B){ 
						return B.stars.CompareTo(A.stars); 
					});

					// Ranks are positions after sorting, e.g. stars 30, 20, 20 become ranks 1, 2,
					// 3.
					for(int i = 0; i < view.friends.Count; ++i)
					{
						view.friends[i].rank = i + 1;
					}
				}
				// A redraw failure is logged without its message, and rankFriendsNum keeps its old
				// value.
				try{
					view.RefreshFriends(imageCachingService, user, facebookService.state, user.friend_send_cd);
                    // Stores the list size minus one, floored at zero, so one entry or none both
                    // give 0.
                    uiState.rankState.rankFriendsNum = view.friends == null? 0 : (view.friends.Count > 0 ? view.friends.Count - 1 : 0);
				}catch(Exception){
					Log.Warning("Failed to RefreshFriends " + json, string.Empty);
				}

			}
			catch(Exception e)
			{
				Log.Warning("Failed to Deserialize ranking data: " + json, e.Message);
			}
		}
		
		/// <summary>
		/// Sends the player's totals along with the rank request: stars summed over levelStars and
		/// eventLevelStars, and the Facebook name in preference to the game name. The count passed
		/// is that of eventLevelStars, because list is reassigned before the call. An empty game
		/// name is replaced with the localized default and kept on the user.
		/// </summary>
		private void getData(int pageNum = 1)
		{
			List<int> list = user.levelStars;
			int star = 0;
			foreach(int number in list) {
				star += number;
			}
			
			list = user.eventLevelStars;
			
			foreach(int number in list) {
				star += number;
			}
			if(string.IsNullOrEmpty(user.userName))
			{
				user.userName = localizationService.GetText("common_new_defaultname");
			}
			pitaya.getRankList(pageNum, !string.IsNullOrEmpty(facebookService.userName)? facebookService.userName : user.userName, user.avatar, list.Count, star, user.currentBanner,  delegate(string json)
			                        {
				LoadDataCallback(json);
			});
		}

		/// <summary>
		/// Requests invited friends only when no request has run since the last refresh or failure.
		/// </summary>
		private void OnUpdateInviteData()
		{
			if(!isInviteDataUpdated)
			{
				isInviteDataUpdated = true;
				pitaya.getFriendList(FriendType.InvitedFriend, delegate(string json)
				{
					LoadInviteDataCallBack(json);
				});
			}
		}

		/// <summary>
		/// On status 200, replaces user.inviteFriends with the reply's entries, then dispatches
		/// updateInviteData, which also reruns RefreshInviteCodeBt here. With null content the list
		/// is already cleared when the loop throws, and the guard stays set.
		/// </summary>
		public void LoadInviteDataCallBack(string json)
		{
			try
			{
				JSONNode result = JSON.Deserialize(json);
				int status = result.GetInt("status", 0);
				if(status == 200)
				{
					JSONArray friends = result.GetCollection("content", null);
					FriendData friend = null;
					user.inviteFriends.Clear();
					foreach(JSONNode node in friends)
					{
						friend = new FriendData();
						friend.fb_id =  node.GetString("fb_id", null);
						friend.uid = node.GetString("uid", null);
						friend.level = node.GetInt("level", 0);
						friend.stars = node.GetInt("stars", 0);
						friend.name = node.GetString("name", null);
						friend.banner = node.GetString("banner", null);
						user.inviteFriends.Add(friend);
					}

					updateInviteData.Dispatch();
					try{						
						// More than 20 invited friends triggers an analytics event; its own try
						// block keeps an analytics error from reaching the outer handler.
						if(user.inviteFriends.Count > 20){
							Dictionary<string, string> dict = new Dictionary<string, string>();
							AppsFlyer.trackRichEvent ("af_invite_friends_over_20", dict);
						}
					}catch(Exception){
						UnityEngine.Debug.LogError("AppsFlyer:trackRichEvent Error");
					}
				}
				else 
				{
					// Clearing the guard lets the next Invite or Search retry.
					isInviteDataUpdated = false;
				}
			}
			catch(Exception e)
			{
				Log.Warning("Failed to load Invite data: " + json, e.Message);
			}
		}

		public void OnSearch()
		{
			OnUpdateInviteData();
			managedViewEvent.Dispatch("!ShowSearch");
		}

		/// <summary>
		/// An already-invited user gets an info popup with a no-op callback; anyone else goes to
		/// the invite code screen.
		/// </summary>
		public void OnInputCode()
		{
			if(user.IsSetFlag(UserFlag.Invited))
			{
				commonConfirmContext.descLabel = localizationService.GetText("invite_tips_already_invite");
				commonConfirmContext.num = 0;
				commonConfirmContext.state = CommonPopWindowState.PopTextButton;
				commonConfirmContext.callback = delegate() {};
				managedViewEvent.Dispatch("!ShowCommonView");
			}
			else
			{
				managedViewEvent.Dispatch("!ShowInviteCode");
			}
		}

		/// <summary>
		/// Starts the cooldown before the server replies, recording the current time minus one
		/// minute. Friend points are added and saved only on status 200, while the mission signal
		/// is dispatched whatever the reply.
		/// </summary>
		public void OnSendHeart(IRankItemView friend)
		{
			send_heart_id = friend.data.uid;
			audioService.Play (AudioId.NeutralButton);
			var value = DateTime.Now.AddMinutes(-1);
			user.friend_send_cd[send_heart_id] = value.ToString ();
			pitaya.sendMail("heart", friend.data.uid, 1 , (string json) => 
			                {
				try
				{
					JSONNode result = JSON.Deserialize(json);
					int status = result.GetInt("status", 0);
					if(status == 200)
					{
						user.friendPoint += settings.sendHeartFriendPoint;
						view.PlayFriendPointAnim(friend.data.uid, user.friendPoint.ToString());
						saveUser.Dispatch(true);
					}
				}
				catch (Exception e)
				{
					Log.Warning ("Failed to send heart: " + json, e.Message);
				}
			});
			missionDone.Dispatch( new MissionVO (10, 0 ,1 ,false));
		}

		/// <summary>
		/// Picks the popup text from friend.user.recieve_heart, saves the user, then pushes the
		/// player's totals and heart setting to the server before showing the popup.
		/// </summary>
		public void OnReceiveHeart(IRankItemView friend)
		{
			audioService.Play(AudioId.NeutralButton);
			if(friend.user.recieve_heart == 1)
			{
				commonConfirmContext.descLabel = localizationService.GetText("rank_energy_turn_on");
			}
			else
			{
				commonConfirmContext.descLabel = localizationService.GetText("rank_energy_turn_off");
			}
			commonConfirmContext.state = CommonPopWindowState.PopTextButton;
			saveUser.Dispatch(true);
			
			List<int> list = user.levelStars;
			int star = 0;
			foreach(int number in list) {
				star += number;
			}
			
			list = user.eventLevelStars;
			
			foreach(int number in list) {
				star += number;
			}
			if(string.IsNullOrEmpty(user.userName))
			{
				user.userName = localizationService.GetText("common_new_defaultname");
			}
			int maxLevel = 0;
			int maxLevelScore = 0;
			int levelScore = 0;

			// With no levels played, level values are sent as zero. Otherwise the last levelStars
			// and levelScores entries are sent, so levelScores must then hold at least one entry
			// or the index throws.
			if(user.levelStars.Count > 0)
			{
				maxLevel = user.levelStars.Count;
				maxLevelScore = user.levelStars [user.levelStars.Count - 1];
				levelScore = user.levelScores [user.levelScores.Count - 1];
			}

			pitaya.syncPlayerData(user.userName, 
                user.avatar, 
                star,  user.levelStars.Count, 
                maxLevel, 
                maxLevelScore,  
                levelScore, 
                user.recieve_heart, 
                user.eventLevelScores.Count, 
                user.currentBanner,
                null, 
                false);


			managedViewEvent.Dispatch("!ShowCommonView");
		}
		
		/// <summary>
		/// Reset clears values left by earlier popups before this popup's text, picture and
		/// callback are set.
		/// </summary>
		public void OnDeleteFriend(RankItemView friend)
		{
			commonConfirmContext.Reset();
			commonConfirmContext.descLabel = localizationService.GetText("frienddelete_confirm");
			commonConfirmContext.profile = friend.picture.sprite2D;
			commonConfirmContext.callback = ConfirmDeleteFriend;
			currentProcessUID = friend.data.uid;
			
			managedViewEvent.Dispatch("!ConfirmDeleteFriend");
		}

		/// <summary>
		/// Whitelisted and logged out shows a login prompt whose callback starts Facebook login.
		/// Whitelisted and logged in does nothing. A player not on the whitelist gets an
		/// unavailable notice with no callback.
		/// </summary>
		public void OnFacebookLogin()
		{
			if(settings.IsInWhiteList())
			{
				if(facebookService.state == FacebookState.LoggedOut)
				{
					commonConfirmContext.descLabel = localizationService.GetText("fb_login_notice");
					commonConfirmContext.icon = "common_icon_error";
					commonConfirmContext.state = CommonPopWindowState.PopImageButton;
					commonConfirmContext.callback = () =>
					{
						facebookService.Login();
					};
					managedViewEvent.Dispatch("!ShowCommonView");
				}
			}
			else
			{
				commonConfirmContext.descLabel = localizationService.GetText("common_tips_facebook_unavaliable");
				commonConfirmContext.state = CommonPopWindowState.PopImage;
				commonConfirmContext.callback = null;
				managedViewEvent.Dispatch("!ShowCommonView");
			}
		}
		
		public void OnClickBannerSetting ()
		{
			managedViewEvent.Dispatch("!ShowBannerSettingView");
		}

		/// <summary>
		/// Official accounts are removed locally and saved. Only uids missing from
		/// user.officialAccouts are deleted on the server, and that includes officalAcount1 and
		/// officalAcount2.
		/// </summary>
		private void ConfirmDeleteFriend()
		{
			view.friendPoint = user.friendPoint.ToString();
			view.ConfirmDeleteFriend(currentProcessUID);
			audioService.Play(AudioId.NeutralButton);
			if(currentProcessUID == user.officalAcount1)
			{
				user.officalAcount1 = string.Empty;
				saveUser.Dispatch(false);
			}
			else if(currentProcessUID == user.officalAcount2)
			{
				user.officalAcount2 = string.Empty;
				saveUser.Dispatch(false);
			}
			if(user.officialAccouts.Contains(currentProcessUID))
			{
				user.officialAccouts.Remove(currentProcessUID);
				saveUser.Dispatch(false);
			}
			else
				pitaya.deleteFriend(currentProcessUID, null);

		}

		/// <summary>
		/// After a successful login the Facebook button is removed, and the rank list reloads 0.8 s
		/// later so the Facebook name is sent with the request.
		/// </summary>
		private void UpdateLoginLabel ()
		{
			FacebookState state = facebookService.state;
			string key = state == FacebookState.LoggedIn? "button_logout" : "button_login";
			if(state == FacebookState.LoggedIn)
			{
				view.RemoveFacebook();
				Loom.QueueOnMainThread(()=>{
					getData();
				}, 0.8f);
			}
		}
	}
}
