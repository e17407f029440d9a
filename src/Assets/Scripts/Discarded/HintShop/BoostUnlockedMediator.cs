/*
 * The mediator for the boost-unlocked view. WireUp subscribes OnContinue to the view's continue
 * event and TearDown removes it. OnContinue takes no action, and OnShow only defers to the base
 * class.
 */
using UnityEngine;

namespace Alsanor.Hex4
{
    public class BoostUnlockedMediator : ManagedMediator<IBoostUnlockedView>
    {
        [Inject]
        public ILevelList levels { get; set; }

        protected override void WireUp()
        {
            view.onContinue += OnContinue;
        }
        protected override void TearDown()
        {
            view.onContinue -= OnContinue;
        }

        protected override void OnShow()
        {
            base.OnShow();
        }

        private void OnContinue()
        {
           
        }
    }
}
