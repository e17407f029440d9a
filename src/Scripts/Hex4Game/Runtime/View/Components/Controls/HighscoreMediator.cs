/*
 * Drives the Facebook highscore list for the current level. OnRegister sets the texts and routes
 * score updates, image updates, app UI updates and level changes to UpdateView; OnRemove removes
 * the same listeners. UpdateView rebuilds every row and the list of players who can be sent a life
 * or energy request, which OnSendToAll later uses. Single rows send through OnItemClicked.
 */
using Alsanor.Strange.Mediators;
using UnityEngine;
using Alsanor.Hex4;
using System;
using System.Collections.Generic;
using Alsanor.Utils;

namespace Alsanor.Hex4
{
	public class HighscoreMediator : Mediator<IHighscoreView>
	{
		[Inject]
		public IFacebookService facebookService { get; set; }
		
		[Inject]
		public ILevelList levelList { get; set; }
		
		[Inject]
		public IUser user { get; set; }
		
		[Inject]
		public ILocalizationService localizationService { get; set; }
		
		[Inject]
		public UpdateAppUISignal updateAppUI { get; set; }
		
		[Inject]
		public CurrentLevelIndexChangedSignal currentLevelIndexChanged { get; set; }
		
		[Inject]
		public IImageCachingService imageCachingService { get; set; }
		
		[Inject]
		public IAudioService audioService { get; set; }
		
		[Inject]
		public IMFS mfs { get; set; }
		
		[Inject]
		public ManagedViewEventSignal managedViewEvent { get; set; }
		
		[Inject]
		public ISettings settings { get; set; }
		
		[Inject]
		public ICommonConfirm commonConfirmContext { get; set; }
		
		/// <summary>
		/// Ids of other players whose send cooldown has expired, rebuilt on every UpdateView and
		/// read by OnSendToAll.
		/// </summary>
		private List<string> _sendToAllList;

		public override void OnRegister()
		{
			//set texts:
			view.titleText = localizationService.GetText("ui_highscore_title");
			view.buttonText = localizationService.GetText("ui_highscore_sendall");
			
			//add listeners:
			view.onSendToAll += OnSendToAll;
			view.onItemClicked += OnItemClicked;
			facebookService.friendScoresService.onFriendScoresUpdate += UpdateView;
			facebookService.imageService.onImageUpdate += UpdateView;
			updateAppUI.AddListener(UpdateView);
			currentLevelIndexChanged.AddListener(UpdateView);

			UpdateView();
		}
		
		public override void OnRemove()
		{
			//remove listeners:
			view.onSendToAll -= OnSendToAll;
			view.onItemClicked -= OnItemClicked;
			facebookService.friendScoresService.onFriendScoresUpdate -= UpdateView;
			facebookService.imageService.onImageUpdate -= UpdateView;
			updateAppUI.RemoveListener(UpdateView);
			currentLevelIndexChanged.RemoveListener(UpdateView);
		}
		
	

		public void UpdateView()
		{
			view.Clear();

			var now = Alsanor.ThreadSafe.Time.EpochTime();
			
			view.thousandsSeparator = localizationService.GetText("thousands_separator");
			int levelIndex = levelList.currentLevelIndex;
			var users = facebookService.GetUsersWithScoresForLevel(levelIndex);
			_sendToAllList = new List<string>();
			if (users.Count > 0)
			{
				FacebookUser localUser = null;
				// Copies the injected user's level scores onto the local player's Facebook entry,
				// so the row and the sort use them; only the first local entry is updated.
				for (int i = 0; i < users.Count; i++)
				{
					var user = users[i];
					if (user.isLocalPlayer)
					{
						user.levelScores = this.user.levelScores;
						localUser = user;
						break;
					}
				}
				
				// Sorts descending by score on this level: scores 300 and 500 end up ordered 500,
				// 300.
				users.Sort((a, b) => b.GetScoreForLevel(levelIndex).CompareTo(a.GetScoreForLevel(levelIndex)));
				// Index of the local player after sorting, or 0 when there is no local entry; it
				// is passed to the view with every row.
				var localPosition = localUser == null ? 0 : users.IndexOf(localUser);
				for (var i = 0; i < users.Count; i++)
				{
					var user = users[i];
					var sprite = imageCachingService.GetImage(user.imageId);
					HighscoreItemData itemData = new HighscoreItemData(){
						index = i,
						name = user.name,
						score = user.GetScoreForLevel(levelIndex),
						sprite = sprite,
						facebookId = user.facebookId,
						sendType = user.isLocalPlayer ? HighscoreItemData.FacebookSendType.None : (settings.useEnergySystem ? HighscoreItemData.FacebookSendType.Energy : HighscoreItemData.FacebookSendType.Life),
						sendAvailable = GetSendingAvailable(user, now)
					};

					// The local player has send type None, so only other players can enter the
					// send-to-all list.
					if (itemData.sendAvailable && itemData.sendType != HighscoreItemData.FacebookSendType.None)
					{
						_sendToAllList.Add(user.facebookId);
					}
					view.AddScore(itemData, localPosition, users.Count);
				}
			}
			// Also runs with no users, so an empty board reports no content and no send-to-all.
			view.SetContentAvailable(users.Count > 0, settings.useEnergySystem, _sendToAllList.Count > 0);
		}
		
		/// <summary>
		/// Sending opens once the last request time for this kind plus
		/// settings.requestBlockDurationLives is strictly below now. With timer 1000 and duration
		/// 3600 it opens at now 4601, not at 4600.
		/// </summary>
		private bool GetSendingAvailable(IFacebookUser user, int timeNow)
		{
			return user.GetRequestTimer (settings.useEnergySystem ? "send_energy" : "send_life") + settings.requestBlockDurationLives < timeNow;
		}

		private void OnSendToAll()
		{
			audioService.Play(AudioId.NeutralButton,true);
			
			// Requests go out only when whitelisted and logged in. A player who is not whitelisted
			// gets the Facebook-unavailable confirm view instead; a logged-out one gets nothing.
			if (settings.IsInWhiteList())
			{
				if (facebookService.state == FacebookState.LoggedIn)
				{
					string requestType = settings.useEnergySystem ? "send_energy" : "send_life";
					Dictionary<string, object> data = new Dictionary<string, object>();
					data["type"] = requestType;
					
					string title = localizationService.GetText("fb_request_title_" + requestType);
					string message = localizationService.GetText("fb_request_message_" + requestType, settings.facebookRequestEnergyAmout);
					facebookService.mfsService.SendRequests(requestType, _sendToAllList, title, message, data);
					// Rebuilds the rows and _sendToAllList after sending.
					UpdateView();
				}
			}
			else
			{
				commonConfirmContext.descLabel = localizationService.GetText("common_tips_facebook_unavaliable");
				commonConfirmContext.state = ConfirmState.FacebookUnavaliable;
				managedViewEvent.Dispatch ("!ShowCommonView");
			}
		}

		/// <summary>
		/// Sends one request to the clicked player with the same type, title, message and data as
		/// send-to-all; the row has already disabled itself before raising this.
		/// </summary>
		private void OnItemClicked(string id)
		{
			string requestType = settings.useEnergySystem ? "send_energy" : "send_life";
			Dictionary<string, object> data = new Dictionary<string, object>();
			data["type"] = requestType;
			
			facebookService.mfsService.SendRequests(requestType, new List<string>{id}, localizationService.GetText("fb_request_title_" + requestType), localizationService.GetText("fb_request_message_" + requestType, settings.facebookRequestEnergyAmout), data);
		}
	}
}
