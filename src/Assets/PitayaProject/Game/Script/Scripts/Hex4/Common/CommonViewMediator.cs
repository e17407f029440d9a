/*
 * Drives a shared confirm or message dialog whose content comes from the injected ICommonConfirm
 * object, which other mediators fill before dispatching "!ShowCommonView". OnShow copies that
 * object's labels, icon, number, state, close-button flag and texture name into the view. Closing
 * or confirming runs the matching stored callback, resets the context and dispatches "!Cancel" or
 * "!Confirm". While the mediator is wired, ShowMessageSignal can overwrite the button label and
 * description and ask the view to show the message.
 */
using UnityEngine;

namespace Alsanor.Hex4
{
    public class CommonViewMediator:ManagedMediator<ICommonView>
    {
        [Inject]
        public ICommonConfirm commonConfirmContext{ get; set; }
        [Inject]
        public ShowMessageSignal showMessage{ get; set; }
        public CommonViewMediator ()
        {
        }
        protected override void WireUp ()
        {
            view.OnClose += OnClose;
            view.OnConfirm += OnConfirm;
           
            // The signal listener is added together with the view handlers so that TearDown
            // removes all three as a set.
            showMessage.AddListener (OnShowMessage);
        }

        /// <summary>
        /// OnEsc acts like the close button: base handling runs first, then the cancel callback,
        /// the reset and "!Cancel".
        /// </summary>
        protected override void OnEsc ()
        {
            base.OnEsc ();
            OnClose ();
        }

        protected override void TearDown ()
        {
            view.OnClose -= OnClose;
            view.OnConfirm -= OnConfirm;
            showMessage.RemoveListener (OnShowMessage);
        }

        protected override void OnShow ()
        {
            audioService.Play (AudioId.MenuAppearance, true);
            // Every field is copied from the shared context before base.OnShow runs.
            view.confirmStr = commonConfirmContext.btnLabel;
            view.cancelStr = commonConfirmContext.cancleBtnLabel;
            view.descStr = commonConfirmContext.descLabel;
            view.titleStr = commonConfirmContext.titleLabel;
            view.iconStr = commonConfirmContext.icon;
            view.num = commonConfirmContext.num;
            view.state = commonConfirmContext.state;
            view.SetCloseBtn (commonConfirmContext.showCloseBtn);
            view.imageTextureName = commonConfirmContext.imageTextureName;
            base.OnShow ();
        }


        public override void RefreshView ()
        {
			view.Refresh ();
        }

        /// <summary>
        /// Writes into the shared context as well as the view, so the new label and text stay there
        /// until the next Reset.
        /// </summary>
        public void OnShowMessage (string btn_messge, string content)
        {
            commonConfirmContext.btnLabel = btn_messge;
            commonConfirmContext.descLabel = content;
            view.ShowMessage ();
        }

        protected void OnClose ()
        {

            // The cancel callback is optional; a null callback is skipped.
            if (commonConfirmContext.cancleCallBack != null) {
                commonConfirmContext.cancleCallBack ();
            }
            // Reset runs after the callback, so a callback that fills the context for another
            // dialog has those values cleared here.
            commonConfirmContext.Reset ();
            managedViewEvent.Dispatch ("!Cancel");
        }

        protected void OnConfirm ()
        {
            if (commonConfirmContext.callback != null) {
                commonConfirmContext.callback ();
            }
            commonConfirmContext.Reset ();
            // Confirm closes with "!Confirm" rather than "!Cancel".
            managedViewEvent.Dispatch ("!Confirm");
        }

    }
}
