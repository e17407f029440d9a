using System;

namespace Alsanor.Hex4
{
    // A screen the UI flow shows and hides (ManagedMediator).
    public interface IManagedView : IOrientatedView
    {
        IUITransitionState uiTransitionState { set; }
        void Show();
        void Hide(Action onHidden);
        // plays the screen's animator trigger ("Hide"); the callers deactivate the view themselves
        void TriggerAnimation(string trigger, bool deactivateWhenDone = false, Action onDone = null);
    }
}
