/*
 * Fills the inbox view from the Facebook request service's pending requests and applies the
 * requests the player accepts. OnShow sets the localized labels and then rebuilds the list.
 * UpdateItemList clears the view, builds a header and subheader for each request from localization
 * keys and type-specific arguments, and closes the screen when nothing is pending. OnItemSelected
 * gets a list of request ids: one id when a single row is tapped, or every row's id from the
 * accept button. For each request it grants a reward or queues a reply request, tracks the
 * response and deletes the request. Afterwards it flushes, saves Facebook data when needed,
 * rebuilds the list and signals an app UI update.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Alsanor.Utils;

namespace Alsanor.Hex4
{
	public class InboxMediator : ManagedMediator<IInboxView>
	{
		public InboxMediator()
		{
		}

		protected override void OnShow()
		{
			// Stores the label texts on the view before the rows are built; InboxView applies them
			// to its labels in Refresh.
			base.view.titleText = this.localizationService.GetText("ui_inbox_title", new object[0]);
			base.view.acceptText = this.localizationService.GetText("button_accept", new object[0]);
			this.UpdateItemList();
			base.OnShow();
		}

		private void UpdateItemList()
		{
			// Removes the rows already shown, because AddMessage places each row by its index `i`
			// and rebuilding on top of old rows would stack duplicates.
			base.view.CleanUp();
			IList<FBRequest> requests = this.facebook.requestService.availableRequests;
			for (int i = 0, count = requests.Count; i < count; i++)
			{
				FBRequest request = requests[i];
				string id = request.id;
				// The image cache key is "fb" followed by the sender id; a null result leaves the
				// row's template portrait in place.
				Sprite portrait = this.imageCache.GetImage(string.Concat("fb", request.senderId));
				// The icon name starts as the request type; only the boost cases below extend it.
				string iconType = request.type;
				string header;
				string subheader;
				if (request.type == "ask_for_boost_speedup" || request.type == "send_boost_speedup")
				{
					header = this.localizationService.GetText(string.Concat("ui_message_label_", request.type), new object[] { request.senderName });
					subheader = this.localizationService.GetText(string.Concat("ui_message_subheader_", request.type), new object[0]);
					// Adds the boost kind to the icon name: a boost_type value B gives
					// "send_boost_speedup_B", which InboxView turns into the sprite
					// "message/message_send_boost_speedup_B".
					iconType = string.Concat(iconType, "_", request.data["boost_type"]);
				}
				else if (request.type == "ask_for_companion_precharge")
				{
					header = this.localizationService.GetText(string.Concat("ui_message_label_", request.type), new object[] { request.senderName });
					// The precharge level setting is multiplied by 100 for display, so a setting
					// of 0.25 is formatted as 25.
					subheader = this.localizationService.GetText(string.Concat("ui_message_subheader_", request.type), new object[] { this.settings.levelPrecharge * 100f });
				}
				else if (request.type == "ask_for_energy" || request.type == "send_energy" || request.type == "thanks_for_energy")
				{
					// Energy messages use the configured energy amount as the second label
					// argument and the only subheader argument.
					header = this.localizationService.GetText(string.Concat("ui_message_label_", request.type), new object[] { request.senderName, this.settings.facebookRequestEnergyAmout });
					subheader = this.localizationService.GetText(string.Concat("ui_message_subheader_", request.type), new object[] { this.settings.facebookRequestEnergyAmout });
				}
				else if (request.type == "send_companion_precharge")
				{
					// The stored level is shown one higher, so a stored level of 0 appears as 1 in
					// the subheader.
					int level = Convert.ToInt32(request.data["level"]);
					header = this.localizationService.GetText(string.Concat("ui_message_label_", request.type), new object[] { request.senderName });
					subheader = this.localizationService.GetText(string.Concat("ui_message_subheader_", request.type), new object[] { level + 1 });
				}
				else
				{
					// Any other type, such as the life requests, uses the type-based keys with
					// only the sender's name as an argument.
					header = this.localizationService.GetText(string.Concat("ui_message_label_", request.type), new object[] { request.senderName });
					subheader = this.localizationService.GetText(string.Concat("ui_message_subheader_", request.type), new object[0]);
				}
				base.view.AddMessage(i, id, header, subheader, iconType, portrait);
			}
			// With no requests left the screen closes itself. This also runs after the last
			// request is accepted, because OnItemSelected calls UpdateItemList.
			if (requests.Count == 0)
			{
				this.OnClose();
			}
		}

		private void OnClose()
		{
			this.audioService.Play(AudioId.NeutralButton, true);
			// The close request is the screen id followed by "!Close", sent on the managed-view
			// event.
			this.managedViewEvent.Dispatch(string.Concat(this._screenId, "!Close"));
		}

		private void OnItemSelected(IList<string> idList)
		{
			string senderId;
			int num;
			bool flag = false;
			this.audioService.Play(AudioId.NeutralButton, true);
			foreach (string str in idList)
			{
				FBRequest facebookRequest = this.facebook.requestService.GetFacebookRequest(str);
				// A fresh dictionary for each request; only the ask-for-boost and
				// ask-for-precharge cases fill it, to pass the boost kind or level on in the
				// reply.
				IDictionary<string, object> strs = new Dictionary<string, object>();
				switch (facebookRequest.type)
				{
					// "ask" types queue the matching "send" reply. "send" types grant the reward
					// and, for life and energy, queue a "thanks" reply. "thanks" types only grant
					// the reward. A type matched by no case is still tracked and deleted below.
					case "ask_for_life":
					{
						this.EnqueueRequest("send_life", facebookRequest.senderId, null);
						break;
					}
					case "send_life":
					{
						this.addLife.Dispatch();
						this.EnqueueRequest("thanks_for_life", facebookRequest.senderId, null);
						break;
					}
					case "thanks_for_life":
					{
						this.addLife.Dispatch();
						break;
					}
					case "ask_for_energy":
					{
						this.EnqueueRequest("send_energy", facebookRequest.senderId, null);
						break;
					}
					case "send_energy":
					{
						this.AddEnergy();
						this.EnqueueRequest("thanks_for_energy", facebookRequest.senderId, null);
						break;
					}
					case "thanks_for_energy":
					{
						this.AddEnergy();
						break;
					}
					case "ask_for_boost_speedup":
					{
						strs["boost_type"] = facebookRequest.data["boost_type"];
						this.EnqueueRequest("send_boost_speedup", facebookRequest.senderId, strs);
						break;
					}
					case "send_boost_speedup":
					{
						// The boost kind arrives as a string in the request data and is parsed
						// into the BoostType enum before the refill is sped up by the configured
						// time.
						BoostType boostType = EnumUtils.ParseEnum<BoostType>((string)facebookRequest.data["boost_type"]);
						this.speedUpBoostRefill.Dispatch(boostType, this.settings.boostSpeedupTime);
						break;
					}
					case "ask_for_companion_precharge":
					{
						strs["level"] = facebookRequest.data["level"];
						this.EnqueueRequest("send_companion_precharge", facebookRequest.senderId, strs);
						break;
					}
					case "send_companion_precharge":
					{
						senderId = facebookRequest.senderId;
						num = Convert.ToInt32(facebookRequest.data["level"]);
						// Records the sender as a helper at the requested level and sets the flag,
						// so the data is saved once after the loop instead of once per request.
						this.facebook.companionPrechargeService.AddHelper(num, senderId);
						flag = true;
						break;
					}
				}
				// The response is tracked with the lowercased type, the sender and the request id,
				// whatever the type was.
				this.trackingService.TrackFacebookRequestsResponse(facebookRequest.type.ToLower(), facebookRequest.senderId, facebookRequest.id);
				this.facebook.requestService.DeleteRequest(str);
			}
			// Called once, after every request in the list has been deleted and every reply has
			// been queued.
			this.facebook.requestService.Flush();
			if (flag)
			{
				// Facebook persistent data is saved only when a companion-precharge helper was
				// added in this batch.
				this.facebook.SavePersistentData();
			}
			// Rebuilds the rows so the deleted requests disappear; if none remain, UpdateItemList
			// closes the screen.
			this.UpdateItemList();
			this.updateAppUI.Dispatch();
		}

		private void AddEnergy()
		{
			// Energy is granted only while it is below the maximum, and the full amount is then
			// added without clamping: energy 9, maximum 10 and amount 5 give 14.
			if (this.user.energy < this.energy.maxEnergy)
			{
				this.user.energy += this.settings.facebookRequestEnergyAmout;
				this.saveUser.Dispatch(true);
			}
		}

		/// <summary>
		/// Writes the request type into the data under "type", which also changes a dictionary
		/// passed in by the caller. The title and message are localized by type, and the message is
		/// always formatted with the energy amount as its argument.
		/// </summary>
		private void EnqueueRequest(string requestType, string senderId, IDictionary<string, object> data = null)
		{
			if (data == null)
			{
				data = new Dictionary<string, object>();
			}
			data["type"] = requestType;
			this.facebook.requestService.EnqueueAppRequest(requestType, senderId, this.localizationService.GetText(string.Concat("fb_request_title_", requestType), new object[0]), this.localizationService.GetText(string.Concat("fb_request_message_", requestType), new object[] { this.settings.facebookRequestEnergyAmout }), data);
		}

		/// <summary>
		/// The [Inject]-marked properties below are filled in by injection; the handlers above read
		/// them and do not set them.
		/// </summary>
		[Inject]
		public IFacebookService facebook
		{
			get;
			set;
		}

		[Inject]
		public IImageCachingService imageCache
		{
			get;
			set;
		}

		[Inject]
		public AddLifeSignal addLife
		{
			get;
			set;
		}

		[Inject]
		public SpeedUpBoostRefillSignal speedUpBoostRefill
		{
			get;
			set;
		}

		[Inject]
		public ITrackingService trackingService
		{
			get;
			set;
		}

		[Inject]
		public UpdateAppUISignal updateAppUI
		{
			get;
			set;
		}

		[Inject]
		public ISettings settings
		{
			get;
			set;
		}

		[Inject]
		public IUser user
		{
			get;
			set;
		}

		[Inject]
		public IEnergy energy
		{
			get;
			set;
		}

		[Inject]
		public SaveUserSignal saveUser
		{
			get;
			set;
		}

		protected override void TearDown()
		{
			// Removes exactly the handlers added in WireUp, so the view keeps no reference to this
			// mediator after teardown.
			base.view.onItemSelected -= new Action<IList<string>>(this.OnItemSelected);
			base.view.onClose -= new Action(this.OnClose);
		}

		protected override void WireUp()
		{
			base.view.onItemSelected += new Action<IList<string>>(this.OnItemSelected);
			base.view.onClose += new Action(this.OnClose);
		}
	}
}
