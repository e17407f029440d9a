using System;

namespace Alsanor.Hex4
{
    // The root of a screen of the UI flow: its mediator (ManagedMediator) shows it when the flow's screen
    // stack holds its screen and hides it when the stack no longer does. Hidden, its view is inactive; the
    // mediator's onHidden (CleanUp) removes a screen that is made again when it is shown (recreate).
    public class ManagedView : OrientatedView, IManagedView
    {
        public IUITransitionState uiTransitionState { private get; set; }

        public void Show()
        {
            gameObject.SetActive(true);
            portraitView.gameObject.SetActive(true);
        }

        public void Hide(Action onHidden)
        {
            portraitView.gameObject.SetActive(false);
            if (onHidden != null)
            {
                onHidden();
            }
        }

        public void TriggerAnimation(string trigger, bool deactivateWhenDone = false, Action onDone = null)
        {
            var animator = portraitView.GetComponent<UnityEngine.Animator>();
            if (animator != null)
            {
                animator.SetTrigger(trigger);
            }
            if (deactivateWhenDone)
            {
                portraitView.gameObject.SetActive(false);
            }
            if (onDone != null)
            {
                onDone();
            }
        }
    }
}
