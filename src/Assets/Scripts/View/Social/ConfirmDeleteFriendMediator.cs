/*
 * Mediates a confirm dialog for removing a friend, reading its text and profile image from the
 * shared commonConfirmContext when refreshed. ShowMessageSignal overwrites the context's button
 * and description labels and tells the view to show a message. Closing clears the stored callback
 * before dispatching "!Cancel", so the callback cannot run later. Confirming runs the callback, if
 * one is set, before dispatching "!Confirm".
 */
using UnityEngine;
using Alsanor.ThreadSafe;

namespace Alsanor.Hex4
{
    public class ConfirmDeleteFriendMediator : ManagedMediator<IConfirmDeleteFriendView>
    {
        [Inject]
        public ICommonConfirm commonConfirmContext { get; set; }
        [Inject]
        public ShowMessageSignal showMessage  { get; set; }
        [Inject]
        public IImageCachingService imageCachingService { get; set; }

        protected override void WireUp()
        {
            view.OnClose += OnClose;
            view.OnConfirm += OnConfirm;
            showMessage.AddListener(OnShowMessage);
        }

        protected override void TearDown()
        {
            view.OnClose -= OnClose;
            view.OnConfirm -= OnConfirm;
            showMessage.RemoveListener(OnShowMessage);
        }

        public override void RefreshView()
        {
            audioService.Play(AudioId.MenuAppearance);
            view.descStr = commonConfirmContext.descLabel;
            view.icon = commonConfirmContext.profile;            
            view.Refresh();
        }

        public void OnShowMessage( string btn_messge,string content)
        {
            commonConfirmContext.btnLabel = btn_messge;
            commonConfirmContext.descLabel = content;
            view.ShowMessage();
        }

        protected void OnClose()
        {
            commonConfirmContext.callback = null;
            managedViewEvent.Dispatch("!Cancel");
        }
        protected void OnConfirm()
        {
            if (commonConfirmContext.callback != null)
                commonConfirmContext.callback();
            managedViewEvent.Dispatch("!Confirm");
        }

    }
}
