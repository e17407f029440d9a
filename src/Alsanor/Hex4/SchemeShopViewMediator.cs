/*
 * Mediates the scheme shop view with the same pattern as the item shop mediator, limited to
 * cancel. WireUp and TearDown add and remove one handler, and OnShow plays the menu appearance
 * sound before the base show. Cancelling plays a button sound and then dispatches "!Cancel" on
 * managedViewEvent.
 */
using UnityEngine;
using Alsanor.Strange.Mediators;
using Alsanor.Hex4;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
    public class SchemeShopViewMediator : ManagedMediator<ISchemeShopView>
    {
        #region injections

        [Inject]
        public IUser user
        {
            get;

            set;
        }

        #endregion

        #region wireable methods

        protected override void WireUp()
        {

            view.onCancel += OnCancel;
        }

        protected override void TearDown()
        {
            // Unsubscribing the same method group WireUp added removes it, because delegate
            // removal matches on target and method.
            view.onCancel -= OnCancel;
        }

        protected override void OnShow()
        {
            audioService.Play(AudioId.MenuAppearance, true);
            base.OnShow();
        }

        protected override void OnHide()
        {

            base.OnHide();
        }

        #endregion

        #region public methods

        #endregion

        #region private methods

        void OnCancel()
        {
            audioService.Play(AudioId.NeutralButton, true);
            managedViewEvent.Dispatch("!Cancel");
        }



        #endregion

    }
}
