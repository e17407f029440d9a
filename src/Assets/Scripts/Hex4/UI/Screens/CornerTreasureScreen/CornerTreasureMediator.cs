/*
 * Fills and closes a popup showing unlock information for a level. RefreshView plays a sound and
 * then chooses the level: the user's max level, or a pending event corner level from the shared UI
 * state, which is used once and reset. It then shows either a welcome unlock entry or the matching
 * corner unlock entry together with its link. Closing dispatches the close event and then shows
 * the check-in popup, or queues the unlock entry signal.
 */
using System.Collections.Generic;
#region using directives

using System.Collections;
using UnityEngine;
using Pitaya.Services;
using System.Collections.Generic;

#endregion using directives

namespace Alsanor.Hex4
{
    public class CornerTreasureMediator : ManagedMediator<ICornerTreasureView>
    {
        [Inject]
        public ILocalizationService localizationService
        { get; set;}

        [Inject]
        public UnlockEntrySignal unlockEntrySignal
        { get; set; }

        [Inject]
        public IUser user
        { get; set;}

        [Inject]
        public IUnlockConfigList unlockConfigList
        { get; set; }

        [Inject]        
        public IActivityConfig activityConfig
        { get; set; }

        [Inject]
        public IUIState uiState
        { get; set; }

        protected override void WireUp()
        {
            view.onClose += OnCloseButtonClicked;
            base.WireUp();
        }

        protected override void TearDown()
        {
            view.onClose -= OnCloseButtonClicked;
            base.TearDown();
        }

        public override void OnRemove()
        {
            base.OnRemove();
        }

        public override void RefreshView()
        {
            audioService.Play(AudioId.MinikkoGet);
            base.RefreshView();
            // This is the default level. A positive eventCornerLevel overrides it once and is set
            // back to zero, so the next refresh falls back to maxLevelIndex.
            var currentLv = user.maxLevelIndex;
            if (ModelInstance.Instance.uIState.eventCornerLevel > 0)
            {
                currentLv = ModelInstance.Instance.uIState.eventCornerLevel;
                ModelInstance.Instance.uIState.eventCornerLevel = 0;
            }
           
            IUnlockConfig unlockConfig = unlockConfigList.GetUnlockConfig(currentLv);
            // A config whose event name is welcome uses its own text keys directly. Anything else,
            // including a null config, is looked up in the corner dictionary.
            if (unlockConfig!=null&&unlockConfig.eventName=="welcome")
            {
                view.SetInfo(localizationService.GetText(unlockConfig.desc), localizationService.GetText(unlockConfig.title), unlockConfig.pic);
            }else{
                IDictionary<int, IUnlockConfig> _unlockCornerDic = unlockConfigList.unlockCornerDic;
                // The scan stops at the first key equal to the level. If no key matches, SetInfo
                // is not called and jumpURL is not set.
                foreach (var item in _unlockCornerDic)
                {
                    if (item.Key == currentLv)
                    {
                        // Only the description key gets the map_ prefix; the title key is used as
                        // stored.
                        view.SetInfo(localizationService.GetText("map_" + item.Value.desc), localizationService.GetText(item.Value.title), item.Value.pic);
                        view.jumpURL = item.Value.url;
                        break;
                    }
                }
            }
            return;
        }

        private void OnCloseButtonClicked()
        {
            audioService.Play(AudioId.NeutralButton);
            managedViewEvent.Dispatch(_screenId + "!Close");
            // A user with a check-in day is sent to the check-in popup with popupCheckInContinue
            // set. Any other user may first see the continuous login bonus, and then gets the
            // unlock entry signal queued on the main thread with a 0.5 second delay.
            if(user.hasCheckInDay)
            {
                user.popupCheckInContinue = true;
                managedViewEvent.Dispatch("!ShowPopupCheckIn");
            }
            else
            {
                if(user.isFirstContinousLogin)
                {
                    managedViewEvent.Dispatch("!ShowContinousLoginBonus");
                }
                Loom.QueueOnMainThread((() =>
                {
                    unlockEntrySignal.Dispatch();
                }), 0.5f);
            }
        }
    }
}
