/*
 * Handles invite-code entry. A non-empty code is sent with pitaya.addFriendByCode, and the JSON
 * reply is mapped by its status to a localized tip shown in the shared confirm dialog. On success
 * it also grants local mails, marks the user Invited, saves, and signals listeners to refresh
 * invite data.
 */
using UnityEngine;
using Pitaya;
using Pitaya.Services;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	public class InviteCodeMediator : ManagedMediator<IInviteCodeView>
	{
		public InviteCodeMediator ()
		{
		}

		[Inject]
		public IUser user { get; set; }

		[Inject]
		public IPitayaService pitaya { get; set; }
		
		[Inject]
		public ICommonConfirm commonConfirmContext {get;set;}

		[Inject]
		public ILocalizationService localizationService { get; set; }
		
		[Inject]
		public IAudioService audioService{ get; set; }
		
		[Inject]
		public SaveUserSignal saveUser {get;set;}
		
		[Inject]
		public UpdateInviteFriendDataSignal updateInviteData {get;set;}

		override protected void	WireUp ()
		{
			view.onCancel += OnCancel;
			view.onInviteCode += OnInviteCode;
		}

		override protected void	TearDown ()
		{
			view.onCancel -= OnCancel;
			view.onInviteCode -= OnInviteCode;
		}

		override public void RefreshView ()
		{			
			view.Refresh ();
			audioService.Play(AudioId.MenuAppearance,true);
		}

		private void OnInviteCode (string inviteCode)
		{			
			// Empty or null codes are dropped without any request or message.
			if (!string.IsNullOrEmpty (inviteCode)) {
				pitaya.addFriendByCode (inviteCode, InviteCodeCallback);
			}
		}
		public void InviteCodeCallback (string json)
		{
			try{
				JSONNode root=JSON.Deserialize(json);
				// A missing status reads as 0 and so falls to the wrong-code tip; 408 and 409 each
				// get their own tip.
				var status=root.GetInt("status",0);
				if(status==200 || status == 205)  // status 205 or 200 success, just get the same return :)
				{
					ShowTip("invite_tips_invite_success" ,true);
					// The two local mails, the Invited flag and the save happen only in this
					// success branch. A reply that fails to parse is logged as a warning and shows
					// no tip.
					user.AddLocalMail("fb_friend_point",-1);
					user.AddLocalMail("be_invite_success",-1);
					user.SetFlag(UserFlag.Invited);
					saveUser.Dispatch(true);
					updateInviteData.Dispatch();
				}
				else if(status==408){
					ShowTip("invite_tips_wrong_self_code");
				}
				else if(status==409){
					ShowTip("invite_tips_invited_count_full");
				}
				else{
					ShowTip("invite_tips_wrong_code");
				}
			}catch(System.Exception e){
				Log.Warning("Failed to load invite  data: "+json,e.Message);
			}
			
		}

		private void ShowTip (string msg,bool close_self = false)
		{ 
			commonConfirmContext.descLabel = localizationService.GetText (msg);
			commonConfirmContext.num=0;
			commonConfirmContext.state = 8;
			// With close_self, the OK callback closes this view after 0.6 on the main thread.
			// Otherwise an empty delegate replaces any callback left on the shared context from an
			// earlier dialog, since this method does not Reset it.
			if(close_self){
				commonConfirmContext.callback=delegate{
					Loom.QueueOnMainThread(OnCancel,0.6f);
				};
			} else {
				commonConfirmContext.callback=delegate{};
			}
			managedViewEvent.Dispatch ("!ShowCommonView");
		}
		void OnCancel ()
		{
			managedViewEvent.Dispatch ("!Cancel");
		}
	}
}
