/*
 * Bridges the identity-conflict view and the Pitaya social-ID callbacks. Server callbacks arrive
 * through pitayaService events hooked in OnRegister. A conflict report is stored in
 * _socialConflictData and either opens the shared confirm dialog or fills and shows the conflict
 * view. When the player picks the other ID, a second confirm dialog runs, and its callback sends
 * the stored conflict back with SyncConflictUserID. That request completes through
 * OnResolveConflictCallback, which closes the view, while ShowWaitNetworkSignal and the
 * bind-success callback toggle the view's wait indicator.
 */
using UnityEngine;
using Alsanor.Hex4;
using Alsanor.Strange.Mediators;

namespace Alsanor.Hex4
{

	public class IdentityConflictMediator : Mediator<IIdentityConflictView>
	{
		/// <summary>
		/// Last conflict reported by the server. OnChooseNewId_OW_Client does nothing until
		/// OnSocialIdConflict has set this.
		/// </summary>
		private SocialConflictData _socialConflictData;

		public IdentityConflictMediator ()
		{
		}

		[Inject]
		public IUser user { get; set; }

		[Inject]
		public IUserDataService userDataService { get; set; }

		[Inject]
		public ILocalizationService localizationService { get; set; }
		
		[Inject]
		public ICommonConfirm commonConfirmContext {get;set;}
		
		[Inject]
		public ManagedViewEventSignal managedViewEvent {get;set;}
		
		[Inject]
		public SaveUserSignal saveUser{get;set;}
		
		[Inject]
		public IFacebookService facebookService {get;set;}
		
		[Inject]
		public Pitaya.Services.IPitayaService pitayaService {get;set;}
		
		[Inject]
		public ShowWaitNetworkSignal showWaitSignal {get;set;}
		
		[Inject]
		public ILevelList levelList { get; set; }

		[Inject]
		public ISettings settings { get; set; }
		
		[Inject]
		public UpdateGachaDataSignal updateGachaData {get;set;}

		override public void OnRegister ()
		{
			base.OnRegister ();
			view.chooseCurrentId += OnChooseCurrentId;
			view.chooseNewId_ow_client += OnChooseNewId_OW_Client;
			showWaitSignal.AddListener(ShowWaitView);
			
			// These three handlers must be removed in OnRemove with the same delegates, otherwise
			// the service keeps calling into a removed mediator.
			pitayaService.OnSocialConflictIDCallback += OnSocialIdConflict;
			pitayaService.OnBindSocialIDCallback += OnBindSocialIDOK;
			pitayaService.OnResolveConflictCallback += OnResolveConflictOK;
		}

		override public void OnRemove ()
		{
			view.chooseCurrentId -= OnChooseCurrentId;
			view.chooseNewId_ow_client -= OnChooseNewId_OW_Client;
			showWaitSignal.RemoveListener(ShowWaitView);
			pitayaService.OnSocialConflictIDCallback -= OnSocialIdConflict;
			pitayaService.OnBindSocialIDCallback -= OnBindSocialIDOK;
			pitayaService.OnResolveConflictCallback -= OnResolveConflictOK;
			
			base.OnRemove ();
		}
		
		private void OnSocialIdConflict(SocialConflictData conflictData)
		{
			// Stored before branching so the later choose-new-ID confirmation can resend this
			// exact conflict. Conflict types other than the two handled below only hide the view.
			_socialConflictData = conflictData;
			view.Hide();
			view.HideWaitView();
			if(conflictData.conflictType == SocialConflictData.SocialConflictType.FBID_CONFILICT)
			{
				// Reset clears fields left on the shared confirm context by earlier dialogs before
				// this one-button notice is filled in.
				commonConfirmContext.Reset();
				commonConfirmContext.descLabel = localizationService.GetText("can_not_bind_to_new_id",conflictData.conflictSocialData.SocialName);
				commonConfirmContext.btnLabel = localizationService.GetText("code_ok");
				commonConfirmContext.state = 8;
				commonConfirmContext.callback = null;
				managedViewEvent.Dispatch("!ShowCommonView");
			}
			else if(conflictData.conflictType == SocialConflictData.SocialConflictType.NO_SOCIALID_VS_OLD_SOCIALID)
			{
				// The text embeds the conflicting social name and the other account's
				// maxLevelIndex, so the player can compare progress.
				view.chooseNewText_S2C = localizationService.GetText("ui_identityconflict_switch_to_existing",conflictData.conflictSocialData.SocialName,conflictData.conflictUserData.maxLevelIndex);
				view.titleText = localizationService.GetText("ui_identityconflict_title");
				view.infoText = localizationService.GetText("ui_identityconflict_description");
				
				view.ShowConflict();
			}
		}
		
		private void OnBindSocialIDOK()
		{			
			view.HideWaitView();
			view.Hide();
			
			// The success notice is shown only when no LoadingHandler instance exists; otherwise
			// the bind completes without a dialog.
			if(LoadingHandler.CurrentInstance == null)
			{
				// Deferred to the main thread with 0.5 passed as the delay, so the dialog opens
				// after the view has been hidden.
				Loom.QueueOnMainThread(()=>{
					commonConfirmContext.Reset();
					commonConfirmContext.descLabel = localizationService.GetText("bind_ok");
					commonConfirmContext.btnLabel = localizationService.GetText("code_ok");
					commonConfirmContext.state = 8;
					commonConfirmContext.callback = null;
					managedViewEvent.Dispatch("!ShowCommonView");},0.5f);				
			}
			
		}
		
		private void OnResolveConflictOK()
		{
			view.HideWaitView();
			view.Hide();			
		}
		
		private void ShowWaitView()
		{
			view.ShowWaitView();
		}

		
		private void OnChooseCurrentId ()
		{
			view.Hide();
		}
		
		private void OnChooseNewId_OW_Client ()
		{
			// Without a stored conflict there is nothing to resend, so the button is ignored.
			if(_socialConflictData != null)
			{
				commonConfirmContext.btnLabel = localizationService.GetText("code_yes");
				commonConfirmContext.cancleBtnLabel = localizationService.GetText("code_no");
				commonConfirmContext.descLabel = localizationService.GetText("second_confirm_sever");
				commonConfirmContext.titleLabel = string.Empty;
				// Runs only if the player accepts. It shows the wait view and hands the stored
				// conflict to the server, and OnResolveConflictOK hides both again when that
				// succeeds.
				commonConfirmContext.callback = delegate{
					view.ShowWaitView();
					pitayaService.SyncConflictUserID(_socialConflictData);
				};
				commonConfirmContext.state = 0;
				managedViewEvent.Dispatch("!ShowCommonView");
			}
		}
		
		private void SyncFacebookFriendIds()
		{
			// Joins the facebookId of every user in usersPlayingGame with commas, e.g. IDs 11 and
			// 22 become "11,22". The list is only sent when at least one ID was added.
			if(facebookService.state == FacebookState.LoggedIn)
			{
				string string_friendsId = string.Empty;
				var facbookUserList = facebookService.usersPlayingGame;
				if(facbookUserList != null && facbookUserList.Count > 0)
				{
					for(int i = 0; i < facbookUserList.Count; i ++)
					{
						FacebookUser friend = facbookUserList[i];
						string_friendsId = i > 0 ? string_friendsId + "," : string_friendsId;
						string_friendsId = string_friendsId + friend.facebookId;
					}
				}
				
				if(!string.IsNullOrEmpty(string_friendsId))
				{
					pitayaService.syncFBFriendIds(string_friendsId);
				}
			}
		}
	}

}
