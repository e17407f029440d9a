/*
 * Shows the avatar-unlock popup for the avatar that opens at user.maxLevelIndex. RefreshView plays
 * the unlock sound, builds the view's avatarName key from the avatar type, tells the view whether
 * the system language is Japanese, refreshes it and reports a funnel step. Closing announces the
 * new avatar through GetNewAvatarSignal and uiState, closes the popup and queues UnlockEntrySignal
 * through Loom. Both methods look the avatar id up again from the current maxLevelIndex.
 */
using System;
using UnityEngine;

namespace Alsanor.Hex4
{
    public class AvatarUnlockMediator : ManagedMediator<IAvatarUnlockView>
    {
        public AvatarUnlockMediator ()
        {
        }

		[Inject]
		public IUser user{ get; set;}

		[Inject]
		public GetNewAvatarSignal getNewAvatarSignal{ get; set;}

		[Inject]
		public UnlockEntrySignal unlockEntrySignal{ get; set;}

		[Inject]
		public ICharacterInfoList avatarDic{ get; set;}

        [Inject]
        public TrackFunnelSignal trackFunnel { get; set;}

        [Inject]
        public IUIState uiState { get; set;}

        protected override void WireUp ()
        {
            view.onCancel += OnCancel;
        }

        protected override void TearDown ()
        {
            view.onCancel -= OnCancel;
        }

        public override void RefreshView ()
        {
        	audioService.Play (AudioId.AvatarUnlock, true);
            int avatarId = avatarDic.GetCurrentOpenAvatarIDByLevel(user.maxLevelIndex);
            int type = user.avatarData.GetAvatarType(avatarId);
            // A type of 3 gives "3_unlock"; a type of 0 or below leaves the name empty.
            if(type>0){
                view.avatarName ="" + type + "_unlock";
            }else{
                view.avatarName = string.Empty;
            }
			string currLan = Alsanor.Tracking.Parameters.Language.SystemLanguageISOCode();
			// Only the code "jp" counts as Japanese.
			bool isJapan = currLan.Equals ("jp") ? true : false;

			view.SetLabel (isJapan);

            view.Refresh ();

            // The funnel step is the level index times 100 plus 71; for example, level index 12
            // gives 1271.
            int funnel = user.maxLevelIndex * 100 + 71;
            trackFunnel.Dispatch(funnel, "avatar unlck id " + avatarId);
        }

        private void OnCancel ()
        {
            audioService.Play (AudioId.NeutralButton, true);
            int avatarId = avatarDic.GetCurrentOpenAvatarIDByLevel(user.maxLevelIndex);
            getNewAvatarSignal.Dispatch (avatarId);

			// The new avatar id is stored in the UI state before the popup is closed.
			uiState.avatarState.getNewAvatarID = avatarId;
            managedViewEvent.Dispatch ("!Cancel");
            // UnlockEntrySignal is queued through Loom with 0.5f instead of being dispatched
            // directly after the close event.
            Loom.QueueOnMainThread (() => {
                unlockEntrySignal.Dispatch ();
            }, 0.5f);
            
        }

    }
}
