/*
 * Adds visibility tracking to the orientation-aware mediator. On each UI transition signal it
 * reads the screen's state from uiFlow, and when that differs from the cached state it shows or
 * hides the managed view. The view must implement IManagedView, because SetView stores it under
 * that type and OnRegister uses it. Input handlers can be wrapped so they run only while the
 * screen is fully visible and no transition is active, and Esc presses reach an overridable hook.
 */
using Alsanor.Strange.Mediators;
using UnityEngine;
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
    public class ManagedMediator<T> : OrientatedMediator<T>, IManageMediator where T : IWireableView
    {
        protected const string UI_EVENT = "";

        /// <summary>
        /// Cached copy of this screen's state, updated only in OnStateChanged.
        /// </summary>
        protected UIFlow.ViewState _viewState;
        protected IManagedView _managedView;

        protected virtual void OnShow()
        {
            _managedView.Show();

            RefreshView();

            worldMapDragSignal.Dispatch();
        }

        protected virtual void OnHide()
        {
            // CleanUp is passed as the hide callback, and the base CleanUp removes this mediator
            // from the mediator cache.
            _managedView.Hide(CleanUp);

            worldMapDragSignal.Dispatch();
        }

        protected virtual void OnStateChanged()
        {
            UIFlow.ViewState prevState = _viewState;

            switch (uiFlow.GetViewState(_screenId))
            {
                case UIFlow.ViewState.Hidden:
                    _viewState = UIFlow.ViewState.Hidden;
                    OnHide();
                    break;

                case UIFlow.ViewState.Visible:
                    _viewState = UIFlow.ViewState.Visible;
                    // Visible and Background both show the view only when coming from Hidden or
                    // Undefined, so switching between Visible and Background updates the state
                    // without showing the view again.
                    if (prevState == UIFlow.ViewState.Hidden || prevState == UIFlow.ViewState.Undefined)
                        OnShow();
                    break;

                case UIFlow.ViewState.Background:
                    _viewState = UIFlow.ViewState.Background;
                    if (prevState == UIFlow.ViewState.Hidden || prevState == UIFlow.ViewState.Undefined)
                        OnShow();
                    break;
            }
        }

        protected virtual System.Action ExecuteIfAcceptingInput(System.Action callback)
        {
            // The input check runs when the returned action is invoked, not when it is created.
            return () => { IfAcceptingInput(callback); };
        }

        protected virtual void IfAcceptingInput(System.Action callback)
        {
            if (IsAcceptingInput())
                callback();
        }

        protected virtual bool IsAcceptingInput()
        {
            // A Background screen takes no input; only Visible with no active transition does.
            return (_viewState == UIFlow.ViewState.Visible && !uiTransitionState.transitionsActive);
        }

        protected virtual void HandleUITransitionSignal(string targetScreenStack)
        {
            // Skips OnStateChanged when the state has not changed, so a repeated signal does not
            // show or hide the view twice.
            if (uiFlow.GetViewState(_screenId) != _viewState)
                OnStateChanged();
        }

        protected override void OnOrientationChanged(ScreenOrientation newOrientation)
        {
            if (_viewState == UIFlow.ViewState.Visible|| _viewState == UIFlow.ViewState.Background)
                base.OnOrientationChanged(newOrientation);
        }

        [Inject]
        public EscSignal escSignal { get; set; }

        public override void SetView(IMediatableView v)
        {
            _managedView = v as IManagedView;
            base.SetView(v);
        }

        public override void OnRegister()
        {
            base.OnRegister();

            _managedView.uiTransitionState = this.uiTransitionState;

            uiTransitionSignal.AddListener(HandleUITransitionSignal);
            escSignal.AddListener(OnEsc);
        }

        public override void OnRemove()
        {
            base.OnRemove();

            uiTransitionSignal.RemoveListener(HandleUITransitionSignal);
            escSignal.RemoveListener(OnEsc);
        }

        protected virtual void OnEsc()
        {
        }
    }
}
