/*
 * Drives the notice popup. RefreshView hands the notice list and the service to the view, sets the
 * hide-tip text and refreshes it. Each notice jump is dispatched again as a "!"+id screen event.
 * Closing opens at most one follow-up popup, checked in this order: check-in, continuous-login
 * bonus, returning-player.
 */
using UnityEngine;

using GooglePlayGames;

using Pitaya.Utils;

using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
    public class PopupNoticeMediator : ManagedMediator<IPopupNoticeView>
    {
        [Inject] public INoticeList noticeList { get; set; }
        [Inject] public Pitaya.Services.IPitayaService pitayaService { get; set; }
        [Inject] public IUser user { get; set; }
        [Inject] public ILocalizationService localizationService { get; set; }

        protected override void WireUp()
        {
            view.onClose += OnCloseButtonClicked;
            view.onNoticeJump += OnNoticeJump;
            base.WireUp();
        }

        protected override void TearDown()
        {
            view.onClose -= OnCloseButtonClicked;
            view.onNoticeJump -= OnNoticeJump;
            base.TearDown();
        }

        protected override void OnEsc()
        {
            // Escape runs the base handling first, then the view's own.
            base.OnEsc();
            view.OnEsc();
        }

        public override void OnRemove()
        {
            base.OnRemove();
        }

        public override void RefreshView()
        {
            view.SetNoticeList(noticeList, pitayaService);
            view.SetNotShowTip(localizationService.GetText("popup_hide_tips2"));

            base.RefreshView();
            view.Refresh();
        }
        
        private void OnNoticeJump(string id)
        {
            // The view supplies a bare id, and the "!" prefix gives it the same event form as
            // "!ShowPopupCheckIn" below.
            managedViewEvent.Dispatch("!" + id);
        }

        private void OnCloseButtonClicked()
        {
            audioService.Play(AudioId.NeutralButton, true);
            managedViewEvent.Dispatch(_screenId + "!Close");

            // A pending check-in is offered first. The bonus and returning-player popups are
            // reached from the check-in popup's own close handler instead.
            if (user.hasCheckInDay)
            {
                managedViewEvent.Dispatch("!ShowPopupCheckIn");
            }
            else if (user.isFirstContinousLogin) 
            { 
                managedViewEvent.Dispatch("!ShowContinousLoginBonus"); 
            }
            else if (user.shouldShowCallBack) 
            { 
                managedViewEvent.Dispatch("!ShowPopupCallBackOldPlayer"); 
            }
        }
    }
}
