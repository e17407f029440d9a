/*
 * Runs the share-target picker: the chosen target's string selects a SocialWorker or TwitterKit
 * post, using the text and local picture path held in uiState.snsShareState. Before posting, a
 * one-time share reward for the current page is granted. After the post starts, the view is closed
 * with "!Cancel". Results come back through per-network callbacks, which either show a localized
 * not-available message through the shared confirm dialog or forward the result to
 * snsShareState.onShareResult.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Alsanor.Foundation.Json;
using TwitterKit.Unity;
using Pitaya;
using Pitaya.Services;
using SWorker;

namespace Alsanor.Hex4
{
	
	public class SNSSelectSpecificMediator : ManagedMediator<ISNSSelectSpecificView>
	{
		public SNSSelectSpecificMediator ()
		{
		}
		
		[Inject]
		public IUser user { get; set; }
		
		[Inject]
		public IPitayaService pitaya { get; set; }
		
		[Inject]
		public ILocalizationService localizationService { get; set; }
		
		[Inject]
		public IAudioService audioService{ get; set; }
		
		[Inject]
		public SaveUserSignal saveUser {get;set;}
		
		[Inject]
		public UpdateInviteFriendDataSignal updateInviteData {get;set;}

		[Inject]
		public ISettings settings { get; set; }
		
		[Inject]
		public IUIState uiState { get; set; }
		
		[Inject]
		public UpdateMailSignal updateMail {get;set;}
		
		[Inject]
		public ICommonConfirm commonConfirmContext { get; set; }
		
		override protected void	WireUp ()
		{	
			view.onCancel += OnCancel;
			view.onSNSSelect += OnSNSSelect;
		}
		
		override protected void	TearDown ()
		{
			view.onCancel -= OnCancel;
			view.onSNSSelect -= OnSNSSelect;
		}


		
		override public void RefreshView ()
		{
			view.Refresh ();
			audioService.Play(AudioId.MenuAppearance,true);
		}

		private void FacebookCallBack(SocialWorkerResult result)
		{
			// NotAvailable is handled here and never reaches onShareResult; every other result is
			// forwarded if a listener is set.
			if(result == SocialWorkerResult.NotAvailable)
			{
				string msg = localizationService.GetText("sns_not_found_facebook");
				SetMsg(msg);
				Loom.QueueOnMainThread(()=>{ShowMsg();},0.45f);
			}
			else
			{
				var callback = uiState.snsShareState.onShareResult;
				if(callback != null)
				{
					callback(result);
				}
			}
		}

		/// <summary>
		/// Fills the shared confirm context but does not open it. ShowMsg opens it, and each caller
		/// queues that 0.45 later.
		/// </summary>
		private void SetMsg(string msg)
		{
			commonConfirmContext.Reset();
			commonConfirmContext.descLabel = msg;
			commonConfirmContext.titleLabel = string.Empty;
			commonConfirmContext.state = 8;
		}
		
		private void ShowMsg()
		{
			managedViewEvent.Dispatch("!ShowCommonView");
		} 

		private void LineCallBack(SocialWorkerResult result)
		{
			if(result == SocialWorkerResult.NotAvailable)
			{
				string msg = localizationService.GetText("sns_not_found_line");
				SetMsg(msg);
				Loom.QueueOnMainThread(()=>{ShowMsg();},0.45f);
			}
			else
			{
				var callback = uiState.snsShareState.onShareResult;
				if(callback != null)
				{
					callback(result);
				}
			}
		}

		private void TwitterCallBackFailed()
		{
			string msg = localizationService.GetText("sns_not_found_twitter");
			SetMsg(msg);
			Loom.QueueOnMainThread(()=>{ShowMsg();},0.45f);				
		}

		private void TwitterCallBackSuccess()
		{
		}

		private void InstagramCallBack(SocialWorkerResult result)
		{
			if(result == SocialWorkerResult.NotAvailable)
			{
				string msg = localizationService.GetText("sns_not_found_instagram");
				SetMsg(msg);
				Loom.QueueOnMainThread(()=>{ShowMsg();},0.45f);
			}
			else
			{
				var callback = uiState.snsShareState.onShareResult;
				if(callback != null)
				{
					callback(result);
				}
			}
		}

		private void OnSNSSelect (string select)
		{
			// An empty selection does nothing, not even the reward. An unknown non-empty selection
			// grants the reward and closes the view without posting.
			if(string.IsNullOrEmpty(select)){
				return;
			}
			// The reward is granted before posting, so it does not depend on whether the share
			// later succeeds.
			AddShareReward();
			string message = uiState.snsShareState.sharedesc;
			string path = uiState.snsShareState.localSharePicPath;

			if(select == SNSSelectSpecificView.SHARE_FACEBOOK)
			{
				SWorker.SocialWorker.PostFacebook(message,path,FacebookCallBack);
			}
			else if(select == SNSSelectSpecificView.SHARE_INSTGRAM)
			{
				SWorker.SocialWorker.PostInstagram(path,InstagramCallBack);
				// Analytics failures are caught and only logged, so they cannot stop the share
				// flow. Facebook posts log no event here.
				try
				{
					Dictionary<string,string> eventValues = new Dictionary<string, string>();
					AppsFlyer.trackRichEvent("af_share_by_instagram",eventValues);
				}
				catch (System.Exception)
				{
					Debug.LogError("AppsFlyer:trackRichEvent Error");
				}
			}
			else if(select == SNSSelectSpecificView.SHARE_LINE)
			{
				SWorker.SocialWorker.PostLine(message,path,LineCallBack);
				try
				{
					Dictionary<string,string> eventValues = new Dictionary<string, string>();
					AppsFlyer.trackRichEvent("af_share_by_line",eventValues);
				}
				catch (System.Exception)
				{
					Debug.LogError("AppsFlyer:trackRichEvent Error");
				}
			}
			else if(select == SNSSelectSpecificView.SHARE_TWITTER)
			{
				TwitterSession session = Twitter.Session;
				// An existing session composes at once. Otherwise LogIn runs first and composes in
				// its success callback, while a failed login does nothing.
				if(session != null)
				{
					// The local path is turned into a file URI. Success and error reach
					// onShareResult through the handlers below, and a cancel reports nothing.
					Twitter.Compose(session,"file://"+path,message,new string[]{string.Empty},TwitterShareSuccess,TwitterShareError,TwitterShareCancel);
				}
				else
				{
					Twitter.LogIn((obj) =>
					              {
						              Twitter.Compose(obj,"file://"+path,message,new string[]{string.Empty},TwitterShareSuccess,TwitterShareError,TwitterShareCancel);
						              
					              },(obj)=>{
						              
					              });
				}
				try
				{
					Dictionary<string,string> eventValues = new Dictionary<string, string>();
					AppsFlyer.trackRichEvent("af_share_by_twitter",eventValues);
				}
				catch (System.Exception)
				{
					Debug.LogError("AppsFlyer:trackRichEvent Error");
				}
			}
			// Runs right after the post is started, so the picker closes without waiting for any
			// callback.
			managedViewEvent.Dispatch("!Cancel");
		}

		private void TwitterShareSuccess(string obj)
		{
			// The result is forwarded through the main-thread queue with a 0.1 delay; with no
			// listener set it is dropped.
			Loom.QueueOnMainThread(()=>{
					var callback = uiState.snsShareState.onShareResult;
					if(callback != null)
					{
						callback(SocialWorkerResult.Success);
					}
			},0.1f);
		}

		private void TwitterShareError(ApiError obj)
		{
			Loom.QueueOnMainThread(()=>{
				var callback = uiState.snsShareState.onShareResult;
				if(callback != null)
				{
					callback(SocialWorkerResult.Error);
				}

			},0.1f);
		}
		private void TwitterShareCancel()
		{

		}

		private void AddShareReward()
		{
			int pageId = uiState.snsShareState.pageId;
			// IsPageShare guards the reward so each page pays out only once. For example, pageId 3
			// adds the local mail "puzzle_share_3", saves, and signals a mail update.
			if(!user.IsPageShare(pageId))
			{
				user.SetPageShare(pageId);
				user.AddLocalMail("puzzle_share_"+pageId,-1);
				saveUser.Dispatch(true);
				updateMail.Dispatch();
			}
		}
		
		void OnCancel ()
		{
			managedViewEvent.Dispatch ("!Cancel");
		}
	}
}
