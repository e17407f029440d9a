/*
 * Runs the friend search and invite screen. Each refresh requests the player's invite code, and
 * its callback stores the reply for later sharing and shows the code. A search compares the
 * trimmed id with two fixed official accounts and a list of further official accounts in settings
 * and builds those entries locally; any other id is sent to the server. A found friend is shown
 * and kept in view.data, which the add-friend button uses either to record an official account on
 * the user and save, or to send a server friend request. Server statuses 404 to 407 open the
 * shared common dialog through commonConfirmContext and "!ShowCommonView", with ClearInput as the
 * confirm callback.
 */
using System;
using System.Text;
using UnityEngine;
using System.Collections.Generic;
using Alsanor.Hex4;

namespace Alsanor.Hex4
{
    public class SearchMediator : ManagedMediator<ISearchView>
    {
        [Inject] public IUser user{ get; set; }
        [Inject] public Pitaya.Services.IPitayaService pitaya{ get; set; }
        [Inject] public ICommonConfirm commonConfirmContext{ get; set; }
        [Inject] public IImageCachingService imageCachingService{ get; set; }
        [Inject] public ILocalizationService localizationService{ get; set; }
        [Inject] public ISettings settings{ get; set; }
        [Inject] public IAudioService audioService { get; set; }
        [Inject] public TrackSocialSignal trackSocialSignal{ get; set; }
        [Inject] public SaveUserSignal saveUser { get; set; }
        /// <summary>
        /// Set only by an invite-code reply with status 200; OnInviteOther does nothing while it is
        /// null.
        /// </summary>
        private Pitaya.Services.CodeData shareData;
        public SearchMediator ()
        {
        }


        protected override void WireUp ()
        {
            view.onCancel += OnCancel;
            view.onSearch += OnSearch;
            view.onAddFriend += OnAddFriend;
            view.onFaceBook += OnFacebook;
            view.onInviteOther += OnInviteOther;
            view.onLine += OnLine;
            view.onTwitter += OnTwitter;
            view.onMessage += OnMessage;
        }

        protected override void TearDown ()
        {
            view.onCancel -= OnCancel;
            view.onSearch -= OnSearch;
            view.onAddFriend -= OnAddFriend;
            view.onFaceBook -= OnFacebook;
            view.onInviteOther -= OnInviteOther;
            view.onLine -= OnLine;
            view.onTwitter -= OnTwitter;
            view.onMessage -= OnMessage;
        }


        public override void RefreshView ()
        {
            audioService.Play (AudioId.MenuAppearance, true);
            // The invite code is requested on every refresh, with Facebook as the social type, and
            // the reply arrives through InviteCodeCallback.
            pitaya.getInviteCode(Pitaya.Services.SocialType.Facebook, InviteCodeCallback);
            view.search_default_txt = localizationService.GetText ("search_friend_inputid");
        }

        private void OnCancel ()
        {
            audioService.Play (AudioId.NeutralButton, true);
            managedViewEvent.Dispatch ("!Cancel");
        }

        private void OnSearch (string id)
        {   
            // Null or empty input is ignored; trimming happens after that check, so all
            // comparisons below use the trimmed id.
            if (!string.IsNullOrEmpty (id)) {
                id = id.Trim ();
                if (id == settings.officalAccout1) {
                    // If the user already holds this official account, the already-exists dialog
                    // is shown instead of a search result.
                    if (!string.IsNullOrEmpty (user.officalAcount1) && user.officalAcount1 == settings.officalAccout1) {
                        RepeatAddFriend ();
                    } else {
                        FriendData friendData = new FriendData ();
                        friendData.fb_id = null;
                        friendData.name = settings.officalAccout1_name;
                        friendData.uid = settings.officalAccout1;
                        friendData.is_local = false;
                        friendData.stars = settings.officalAccout1_star;
                        friendData.avatar = settings.officalAccout1_avatar;
                        friendData.banner = settings.officialAccout1_bg;
                        SearchOK (friendData);
                    }
                } else if (id == settings.officalAccout2) {
                    if (!string.IsNullOrEmpty (user.officalAcount2) && user.officalAcount2 == settings.officalAccout2) {
                        RepeatAddFriend ();
                    } else {
                        FriendData friendData = new FriendData ();
                        friendData.fb_id = null;
                        friendData.name = settings.officalAccout2_name;
                        friendData.uid = settings.officalAccout2;
                        friendData.is_local = false;
                        friendData.stars = settings.officalAccout2_star;
                        friendData.avatar = settings.officalAccout2_avatar;
                        friendData.banner = settings.officialAccout2_bg;
                        SearchOK (friendData);
                    }
                } else if (settings.officialAccouts.Contains (id)) {
                    // The index is used on the parallel name, star, avatar and background lists,
                    // so these must line up with officialAccouts.
                    int index = settings.officialAccouts.IndexOf (id);
                    if (user.officialAccouts.Contains (id)) {
                        RepeatAddFriend ();
                    } else {
                        //add user
                        FriendData friendData = new FriendData ();
                        friendData.fb_id = null;
                        friendData.name = settings.officialAccout_names [index];
                        friendData.uid = settings.officialAccouts [index];
                        friendData.is_local = false;
                        friendData.stars = settings.officialAccout_stars [index];
                        friendData.avatar = settings.officialAccout_avatars [index];
                        friendData.banner = settings.officialAccouts_bg [index];
                        SearchOK (friendData);
                    }
                } else {
                    // Every id that is not an official account goes to the server, and the reply
                    // comes back through SearchFriendCallback.
                    pitaya.searchByCode (id, SearchFriendCallback);
                }
            }
        }




        /// <summary>
        /// Only a reply with status 200 replaces shareData. Parse failures are logged and leave the
        /// previous shareData in place.
        /// </summary>
        private void InviteCodeCallback(string json){
            Pitaya.Services.CodeData codeData;
            try {
                codeData = Alsanor.Foundation.Json.JSON.Deserialize<Pitaya.Services.CodeData>(json);

                if (codeData.status == 200) {
                    shareData = codeData;
                    string myId = codeData.code;
                    view.RefreshInviteCode (myId);
                }
            } catch (System.Exception ex) {
                Log.Warning ("Failed to load invite  data: " + json, ex.Message);
            }
        }

        private void SearchFriendCallback (string json)
        {
            // The input is cleared before the reply is parsed, whatever the reply says.
            view.ClearInput();
            try {


                Alsanor.Foundation.Json.JSONNode root = Alsanor.Foundation.Json.JSON.Deserialize (json);
                if (root == null) {
                    InvalidInviteCode ();
                    return;
                }
                // A missing status reads as 0; statuses other than the handled ones do nothing.
                int status = root.GetInt ("status", 0);
                if (status == 404) {
                    InvalidInviteCode ();
                    return;
                }

                if (status == 405) {
                    RepeatAddFriend ();
                    return;
                }
                if (status == 406) {
                    InviteUpperLimit ();
                    return;
                }
                if (status == 407) {
                    BeInvitedUpperLimit ();
                    return;
                }
                if (status == 200) {
                    // Only the first entry of "content" is used; an empty array shows nothing.
                    Alsanor.Foundation.Json.JSONArray friendsArray = root.GetCollection ("content", null);
                    if (friendsArray.Count > 0) {
                        Alsanor.Foundation.Json.JSONNode friendDic = friendsArray [0];
                        FriendData friendData = new FriendData ();
                        friendData.fb_id = friendDic.GetString ("fb_id");
                        friendData.name = friendDic.GetString ("name");
                        friendData.uid = friendDic.GetString ("uid");
                        friendData.is_local = friendDic.GetBoolean ("is_local");
                        friendData.stars = friendDic.GetInt ("stars");
                        friendData.avatar = friendDic.GetInt ("avatar");
                        friendData.banner = friendDic.GetString ("banner");
                        SearchOK (friendData);
                    }
                }
            } catch (System.Exception ex) {
                Log.Warning ("Failed to load invite  data: " + json, ex.Message);
            }


        }

		/// <summary>
		/// Uses the same status-to-dialog mapping as the search reply, except that both 200 and 206
		/// count as success.
		/// </summary>
		public void AddFriendCallback(string json){
			try {
				Alsanor.Foundation.Json.JSONNode root = Alsanor.Foundation.Json.JSON.Deserialize (json);
				int status = root.GetInt ("status");
				if (status == 404) {
					InvalidInviteCode ();
					return;
				}

				if (status == 405) {
					RepeatAddFriend ();
					return;
				}
				if (status == 406) {
					InviteUpperLimit ();
					return;
				}
				if (status == 407) {
					BeInvitedUpperLimit ();
					return;
				}

				if (status == 200 || status == 206) {
					InivteOK ();

				}
			} catch (System.Exception ex) {
				Log.Warning ("Failed to load invite  data: " + json, ex.Message);
			}
		}

        private void InvalidInviteCode ()
        {
            // The error sound is queued through Loom with 0.5f, while the dialog is dispatched
            // right away below.
            Loom.QueueOnMainThread (() => {
                audioService.Play (AudioId.Pity, true);
            }, 0.5f);
            // Reset comes first so no field from an earlier dialog carries over; the dialog then
            // uses the single-button error state with ClearInput as its callback.
            commonConfirmContext.Reset ();
            commonConfirmContext.descLabel = localizationService.GetText ("UI_friend_notfound");
            commonConfirmContext.num = 0;
            commonConfirmContext.state = CommonState.ERROR_SINGLE;
            commonConfirmContext.callback = ClearInput;
            managedViewEvent.Dispatch ("!ShowCommonView");
        }

        /// <summary>
        /// Clearing view.data makes later add-friend clicks do nothing until a new search result
        /// arrives.
        /// </summary>
        private void ClearInput ()
        {
            view.ClearInput ();
			view.data = null;
        }

        private void RepeatAddFriend ()
        {

            Loom.QueueOnMainThread (() => {
                audioService.Play (AudioId.Pity, true);
			}, 0.5f);
			commonConfirmContext.Reset ();
			commonConfirmContext.descLabel = localizationService.GetText ("UI_friend_areadyexist");
			commonConfirmContext.num = 0;
			commonConfirmContext.state = CommonState.ERROR_SINGLE;
			commonConfirmContext.callback = ClearInput;
			managedViewEvent.Dispatch ("!ShowCommonView");

        }

        private void InviteUpperLimit ()
        {
            Loom.QueueOnMainThread (() => {
                audioService.Play (AudioId.Pity, true);
			}, 0.5f);
			commonConfirmContext.Reset ();
			commonConfirmContext.descLabel = localizationService.GetText ("UI_friend_applynumlimit");
			commonConfirmContext.num = 0;
			commonConfirmContext.state = CommonState.ERROR_SINGLE;
			commonConfirmContext.callback =ClearInput;
			managedViewEvent.Dispatch ("!ShowCommonView");
        }

        private void BeInvitedUpperLimit ()
        {
            Loom.QueueOnMainThread (() => {
                audioService.Play (AudioId.Pity, true);
			}, 0.5f);
			commonConfirmContext.Reset ();
			commonConfirmContext.descLabel = localizationService.GetText ("UI_friend_applyfail");
			commonConfirmContext.num = 0;
			commonConfirmContext.state = CommonState.ERROR_SINGLE;
			commonConfirmContext.callback = ClearInput;
			managedViewEvent.Dispatch ("!ShowCommonView");
        }


        /// <summary>
        /// A null entry is ignored. Otherwise the entry is shown with the last flag false and kept
        /// as view.data, so the add button acts on it.
        /// </summary>
        private void SearchOK (FriendData friendData)
        {

			if (friendData != null)
			{
				view.RefreshFriends (friendData,imageCachingService, user, false);
				view.data = friendData;
			}



        }


		/// <summary>
		/// Opens the success dialog and redraws the friend entry with the flag true; this redraw
		/// must come before ClearInput drops view.data.
		/// </summary>
		private void InivteOK ()
		{
			commonConfirmContext.Reset ();
			commonConfirmContext.descLabel = localizationService.GetText ("UI_friend_applysucess");
			commonConfirmContext.titleLabel = "Message";
			commonConfirmContext.icon = "friend_illust";
			commonConfirmContext.num = 0;
			commonConfirmContext.state = CommonState.MESSAGE_ICON;
			commonConfirmContext.callback = null;
			managedViewEvent.Dispatch ("!ShowCommonView");
            view.RefreshFriends (view.data, imageCachingService, user, true);
			ClearInput ();
		}

        /// <summary>
        /// The id argument is not read; the target comes from view.data. Official accounts are
        /// recorded on the user and saved locally with saveUser false, and every other uid goes to
        /// the server.
        /// </summary>
        private void OnAddFriend (string id)
        {
            if (view.data != null) {
                if(view.data.uid == settings.officalAccout1){
                    user.officalAcount1 = settings.officalAccout1;
                    saveUser.Dispatch(false);
					InivteOK ();
                }else if(view.data.uid == settings.officalAccout2){
                    user.officalAcount2 = settings.officalAccout2;
                    saveUser.Dispatch(false);
					InivteOK ();
                } else if(settings.officialAccouts.Contains(view.data.uid)){
					if (!user.officialAccouts.Contains(view.data.fb_id)) {
						// The uid is appended to the user's official list and saved before the
						// success dialog opens.
						user.officialAccouts.Add(view.data.uid);
						saveUser.Dispatch(false);
						InivteOK ();
					}
                }else{
                    pitaya.addFriendById(view.data.uid, AddFriendCallback);
                }
            }
        }

        private void OnInviteOther ()
        {
            audioService.Play (AudioId.NeutralButton, true);
            // Only available once an invite-code reply with status 200 has been stored.
            if (shareData != null && shareData.status == 200) { 
                commonConfirmContext.descLabel = localizationService.GetText ("invite_tips_invite_by_other");
                commonConfirmContext.icon = "common_icon_error";
                commonConfirmContext.state = CommonState.CONFIRM_SINGLE_ACTION;
                // The share and its "sl" tracking run only when the dialog's action button is
                // pressed, not when the dialog opens.
                commonConfirmContext.callback = () => {
                    SocialConnector.Share (shareData.content, shareData.facebook.link, string.Empty);
                    TrackSocial.TrackSocialData trackData = new TrackSocial.TrackSocialData () {
                        type = "sl"
                    };
                    trackSocialSignal.Dispatch (trackData);
                };
                managedViewEvent.Dispatch ("!ShowCommonView");


                //AppsFlyer
                try {
                    // The AppsFlyer event fires when the dialog opens. Any exception from it is
                    // logged and swallowed so that the dialog flow continues.
                    Dictionary<string, string> eventValue = new Dictionary<string, string> ();
                    AppsFlyer.trackRichEvent ("af_invite_firends_by_others", eventValue);
                } catch (Exception) {
                    Debug.LogError ("AppsFlyer:trackRichEvent Error");
                }

            }
        }

        private void OnFacebook ()
        {
            audioService.Play (AudioId.NeutralButton, true);
            // These branches set fields without calling Reset first, so any context field not set
            // here keeps its last value.
            if (settings.IsInWhiteList ()) {
                commonConfirmContext.descLabel = localizationService.GetText ("invite_tips_invite_by_facebook");
                commonConfirmContext.icon = "common_icon_error";
                commonConfirmContext.state = CommonState.CONFIRM_SINGLE_ACTION;
                // The Facebook invite and its "fi" tracking run only when the dialog's action
                // button is pressed.
                commonConfirmContext.callback = () => {
                    pitaya.inviteShare (Pitaya.Services.SocialType.Facebook);
                    TrackSocial.TrackSocialData trackData = new TrackSocial.TrackSocialData () {
                        type = "fi"
                    };
                    trackSocialSignal.Dispatch (trackData);
                };
                managedViewEvent.Dispatch ("!ShowCommonView");

                //AppsFlyer
                try {
                    Dictionary<string, string> eventValue = new Dictionary<string, string> ();
                    AppsFlyer.trackRichEvent ("af_invite_friends_by_facebook", eventValue);
                } catch (Exception) {
                    Debug.LogError ("AppsFlyer:trackRichEvent Error");
                }
            } else {
                // Outside the whitelist, a plain message dialog with no callback set here is shown
                // instead.
                commonConfirmContext.descLabel = localizationService.GetText ("common_tips_facebook_unavaliable");
                commonConfirmContext.state = CommonState.MESSAGE;
                managedViewEvent.Dispatch ("!ShowCommonView");
            }
        }

        private void OnLine ()
        {
            audioService.Play (AudioId.NeutralButton, true);
            // LINE and Twitter send the invite directly, with no dialog or tracking.
            pitaya.inviteShare (Pitaya.Services.SocialType.Line);
        }

        private void OnTwitter ()
        {
            audioService.Play (AudioId.NeutralButton, true);
            pitaya.inviteShare (Pitaya.Services.SocialType.Twitter);
        }

        private void OnMessage ()
        {

        }

    }
}
