/*
 * Mediates a notice view: while registered it listens for the view's cancel, plays a sound when
 * the view shows and on cancel, and reports the cancel to the managed view system as "!Cancel".
 */
using UnityEngine;

namespace Alsanor.Hex4
{
    public class NoticeViewMediator : ManagedMediator<INoticeView>
    {
		[Inject]
		public IUser user { get; set; }

        public override void OnRegister()
        {
            // Paired with the unsubscribe in OnRemove; without it a removed mediator would still
            // answer the view's cancel.
            view.onCancel += OnCancel;	
        }

        public override void OnRemove()
        {
            view.onCancel -= OnCancel;
        }

        //View showing
        protected override void OnShow()
        {
            audioService.Play(AudioId.MenuAppearance, true);
            base.OnShow();
        }

        protected override void OnHide()
        {
			base.OnHide();
        }

        private void OnCancel()
        {
            audioService.Play(AudioId.NeutralButton, true);
            managedViewEvent.Dispatch("!Cancel");
        }
    }
}
