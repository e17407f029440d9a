/*
 * Mediates a confirm dialog for adding a friend, showing the description and icon held in the
 * shared commonConfirmContext. ShowMessageSignal replaces only the description; its button text
 * argument is not used here. Unlike the delete dialog, confirming dispatches "!Confirm" before
 * running the callback, and closing leaves the callback in the context.
 */
using UnityEngine;

namespace Alsanor.Hex4
{
    public class ConfirmFriendAddMediator : ManagedMediator<IConfirmFriendAddView>
    {
        [Inject]
        public ICommonConfirm commonConfirmContext { get; set; }
        [Inject]
        public ShowMessageSignal showMessage { get; set; }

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
            view.icon = commonConfirmContext.icon;
            view.Refresh();
        }

        public void OnShowMessage(string btn_messge,string content)
        {
            commonConfirmContext.descLabel = content;
            view.ShowMessage();
        }

        protected void OnClose()
        {
            managedViewEvent.Dispatch("!Cancel");
        }
        protected void OnConfirm()
        {
            managedViewEvent.Dispatch("!Confirm");
            if (commonConfirmContext.callback != null)
                commonConfirmContext.callback();
        }


    }
}
