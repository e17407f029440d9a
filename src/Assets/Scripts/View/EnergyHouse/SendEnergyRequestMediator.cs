/*
 * Mediates a simple energy request screen. RefreshView plays the menu appearance sound, and the
 * view's cancel event plays a button sound and dispatches "!Cancel"; WireUp and TearDown add and
 * remove that one handler.
 */
using UnityEngine;

namespace Alsanor.Hex4
{
    public class SendEnergyRequestMediator : ManagedMediator<ISendEnergyRequestView>
    {
        [Inject]
        public IUser user { get; set; }
        protected override void WireUp()
        {
            view.onCancel += OnCancel;
        }

        protected override void TearDown()
        {
            view.onCancel -= OnCancel;
        }

        public override void RefreshView()
        {
            audioService.Play(AudioId.MenuAppearance);
        }

      
        private void OnCancel()
        {
            audioService.Play(AudioId.NeutralButton);
            managedViewEvent.Dispatch("!Cancel");
        }

    }
}
