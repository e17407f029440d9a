/*
 * Connects the pre-game companion prefill panel to the Facebook login state, the current level and
 * the friend-request service. OnRegister copies settings and localized texts into the view,
 * subscribes to login, logout, request updates and the view's show and ask-friend events, then
 * syncs once; OnRemove undoes the same subscriptions. UpdateView fills the helper slots with
 * photos of friends who helped on the current level. AskFriends sets up the shared mfs object and
 * then dispatches the ask-friends event.
 */
using Alsanor.Strange.Mediators;
using UnityEngine;
using System.Collections.Generic;

namespace Alsanor.Hex4
{
    public class CompanionPrefillMediator : Mediator<ICompanionPrefillView>
    {
        [Inject]
        public ILevelList levelList { get; set; }

        [Inject]
        public IFacebookService facebook { get; set; }

        [Inject]
        public IImageCachingService imageCachingService { get; set; }

        [Inject]
        public ManagedViewEventSignal managedViewEvent { get; set; }

        [Inject]
        public IMFS mfs { get; set; }

        [Inject]
        public ISettings settings { get; set; }

        [Inject]
        public ITutorialList tutorialList {get;set;}

        [Inject]
        public ILocalizationService localizationService {get; set;}
        /// <summary>
        /// True when the settings turn on the fake-friend prefill; it reserves the first helper
        /// slot in UpdateView.
        /// </summary>
        bool showFakeFriend;

        public override void OnRegister()
        {
            showFakeFriend = settings.prechargeFeature == PrechargeFeatureStatusId.PrefilledWithAFriend;
            view.prefillPercentage = settings.levelPrecharge;

            view.notAvailableText = localizationService.GetText("ui_precharge_not_available");
            view.availableText = localizationService.GetText("ui_prefill_ask_friends");

            facebook.onLogin += OnFacebookStateChanged;
            facebook.onLogout += OnFacebookStateChanged;
            facebook.requestService.onRequestsUpdate += UpdateView;
            view.onShow += UpdateView;
            view.onAskFriend += AskFriends;
            // Called once by hand so the view matches the current login state without waiting for
            // an event.
            OnFacebookStateChanged();
        }

        /// <summary>
        /// Removes exactly the five handlers added in OnRegister, so none of them keeps running
        /// after the mediator is gone.
        /// </summary>
        public override void OnRemove()
        {
            facebook.onLogin -= OnFacebookStateChanged;
            facebook.onLogout -= OnFacebookStateChanged;
            facebook.requestService.onRequestsUpdate -= UpdateView;
            view.onShow -= UpdateView;
            view.onAskFriend -= AskFriends;
        }

        void AskFriends()
        {
            // Every mfs field is set before the dispatch so it is in place when the event fires;
            // ignoreUsers skips friends already listed as helpers for this level.
            mfs.type = "ask_for_companion_precharge";
            mfs.includeUsersPlayingGame = true;
            mfs.parameters = new Dictionary<string, object>{{"level", levelList.currentLevelIndex}};

            var listOfFriends = facebook.companionPrechargeService.GetHelperForLevel(levelList.currentLevelIndex);

            mfs.ignoreUsers = listOfFriends;
            managedViewEvent.Dispatch("!AskFriends");
        }

        void RefreshContentVisibilty()
        {
            // Precharge counts as available only for levels whose tutorial has no steps.
            var tutorial = tutorialList.GetTutorial(levelList.level.name);
            view.RefreshContentVisbility(
                facebook.state == FacebookState.LoggedIn,
                !tutorial.hasSteps
            );
        }

        void OnFacebookStateChanged()
        {
            if (view.FacebookStatusChanged(facebook.state))
            {
                Mediate(view.subView);
            }
            UpdateView();
        }

        void UpdateView()
        {
            RefreshContentVisibilty();

            // After the visibility refresh, this is active only when logged in and precharge is
            // available, so otherwise the slots are left untouched.
            if(view.lockedInContent.activeInHierarchy){
                view.ResetHelpers();
                List<FacebookUser> list = facebook.companionPrechargeService.GetHelperForLevel(levelList.currentLevelIndex);

                // Offset of the first real helper: with the fake friend shown, two helpers fill
                // slots 1 and 2 instead of 0 and 1.
                int i = 0;
                if(showFakeFriend){
                    i++;
                }
                NGUITools.SetActive(view.fakeFriend.gameObject, showFakeFriend);

                if(list.Count > 0){
                    for(int j = 0; j < list.Count; j++){
                        view.AddHelper(j+i,imageCachingService.GetImage(list[j].imageId));
                    }
                }
            }
        }
    }
}
