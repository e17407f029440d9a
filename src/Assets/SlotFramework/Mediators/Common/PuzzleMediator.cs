/*
 * Runs the puzzle collection screen. RefreshView gives the view its localization, the event map
 * state, and the user, mission, reward, settings and flow data it builds from, then refreshes it.
 * The mediator answers the view's close, share, SNS share and claim-reward requests. Claiming a
 * reward dispatches updateMail, saves the user and shows a reward popup. Because this mediator
 * also listens to updateMail, that dispatch comes back as a share gift refresh on the view.
 * Listeners are paired in WireUp and TearDown.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using Pitaya;
using Pitaya.Services;

namespace Alsanor.Hex4
{
	public class PuzzleMediator : ManagedMediator<IPuzzleView>
	{
        static Action bns;

        #region 注入接口

        [Inject]
        public IPitayaService pitayaService { get; set; }

        [Inject]
        public ILocalizationService localizationService { get; set; }

        [Inject]
        public IUser user { get; set; }

        [Inject]
        public IPuzzleMissionConfigList missionConfigList { get; set; }

        [Inject]
        public IRewardDic rewardDic { get; set; }

        [Inject]
        public UpdateMailSignal updateMail { get; set; }

        [Inject]
        public SaveUserSignal saveUser { get; set; }

        [Inject]
        public ICommonConfirm commonConfirmContext { get; set; }

        [Inject]
        public UpdateAppUISignal updateAppUI { get; set; }

		[Inject]
		public TrackSocialSignal trackSocialSignal {get;set;}

		[Inject]
		public IActivityConfig activity {get; set;}

		[Inject]
		public IUnlockConfigList config {get;set;}

		[Inject]
		public IUIState uiState{ get; set; }

		[Inject]
		public ISettings settings{ get; set; }

		[Inject]
		public IActivityConfig activityConfig{ get; set; }

		#endregion

		protected override void WireUp()
		{

            this.view.onClose += this.OnCloseButtonClicked;
			this.view.onShare += this.OnShare;
			this.view.onGetAward += OnGetAward;
			this.view.onSNSShare += this.OnSNSShare;

			this.updateMail.AddListener(UpdateShareGift);

			base.WireUp();

		}

		protected override void TearDown()
		{
            this.view.onClose -= this.OnCloseButtonClicked;
			this.view.onShare -= this.OnShare;
			this.view.onGetAward -= OnGetAward;
			this.view.onSNSShare -= this.OnSNSShare;

			this.updateMail.RemoveListener(UpdateShareGift);

			base.TearDown();
		}


        protected override void OnEsc()
        {
            base.OnEsc();

            this.OnCloseButtonClicked();
        }

		public override void OnRemove()
		{
			base.OnRemove();
		}

		public override void RefreshView()
		{
            this.view.localizationService = this.localizationService;
			// The third argument tells the view whether EventWorldMap is on the screen stack.
			this.view.SetEvent(this.activity.eventMap, this.config.GetUnlockLevel(UnlockEntryType.EventEntry), this.uiFlow.screenStack.Contains("EventWorldMap"));
			this.view.InitPuzzleView(this.user, this.missionConfigList, this.rewardDic, this.settings, this.uiFlow, this.activityConfig);
			// base.RefreshView runs after the view has received its data and before view.Refresh
			// redraws it.
			base.RefreshView();
            this.view.Refresh();
		}

        /// <summary>
        /// isBookAward picks the book or page reward text. The popup uses state 8 with an empty
        /// callback, so dismissing it triggers nothing further.
        /// </summary>
        private void OnGetAward(bool isBookAward)
        {
            // This mediator listens to updateMail too, so this dispatch also runs UpdateShareGift
            // on the view.
            this.updateMail.Dispatch();
            this.saveUser.Dispatch(true);
            if (isBookAward)
            {
                this.commonConfirmContext.descLabel = this.localizationService.GetText("puzzle_mission_popup_book_reward");
            }
            else
            {
                this.commonConfirmContext.descLabel = this.localizationService.GetText("puzzle_mission_popup_page_reward");
            }
            commonConfirmContext.num = 0;
            commonConfirmContext.state = 8;
            commonConfirmContext.callback = () => { };
            this.managedViewEvent.Dispatch("!ShowCommonView");
        }

        private void UpdateShareGift()
        {
            this.view.UpdateShareGift();
        }

		private void OnShare()
		{
			TrackSocial.TrackSocialData data = new TrackSocial.TrackSocialData ();
			data.type = "sp";
			this.trackSocialSignal.Dispatch (data);
		}

        /// <summary>
        /// updateAppUI is dispatched before closing so that screens listening for it refresh first.
        /// </summary>
        void OnCloseButtonClicked()
        {
            this.updateAppUI.Dispatch();
            audioService.Play(AudioId.NeutralButton, true);
            this.managedViewEvent.Dispatch(_screenId + "!Close");
        }

		void OnSNSShare(string path, string desc, int id)
		{
			// The shared SNS share state is reset, then filled with the picture path, text and
			// page id before the share screen is opened.
			this.uiState.snsShareState.Reset ();
			this.uiState.snsShareState.localSharePicPath = path;
			this.uiState.snsShareState.sharedesc = desc;
            this.uiState.snsShareState.pageId = id;
			this.managedViewEvent.Dispatch (_screenId + "!ShowSNSShare");
		}

	}
}
