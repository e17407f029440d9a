/*
 * Base mediator that connects an orientated view to the rest of the UI. SetView stores the view,
 * and OnRegister subscribes to its wireUp, mediate and cleanUp events, looks up the screen id
 * through uiFlow and sets portrait orientation. When the view fires wireUp, its current view is
 * cast to T and exposed as view before the WireUp hook runs. OnRemove runs the TearDown hook,
 * unsubscribes and removes the view. Both register and remove dispatch the world map drag signal.
 */
using Alsanor.Strange.Mediators;
using UnityEngine;
using strange.extensions.signal.impl;
using System;

namespace Alsanor.Hex4
{
    public class OrientatedMediator<T> : IOrientatedMediator where T : IWireableView
    {
        [Inject]
        public IMediatorCache mediatorCache { get; set; }

        [Inject]
        public MediateViewSignal mediateView { get; set; }

        [Inject]
        public IUIFlow uiFlow { get; set; }

        [Inject]
        public ManagedViewEventSignal managedViewEvent { get; set; }

        [Inject]
        public ILocalizationService localizationService { get; set; }

        [Inject]
        public IAudioService audioService { get; set; }

        [Inject]
        public UITransitionSignal uiTransitionSignal { get; set; }

        [Inject]
        public WorldMapDragSignal worldMapDragSignal { get; set; }

        [Inject]
        public IUITransitionState uiTransitionState { get; set; }

        protected IOrientatedView _orientatedView;

        protected string _screenId;

        public Type viewType
        {
            get
            {
                return typeof(T);
            }
        }

        public T view
        {
            get;
            set;
        }

        public virtual void SetView(IMediatableView v)
        {
            // OnRegister needs a non-null view here, so v must be an OrientatedView.
            _orientatedView = v as OrientatedView;
        }

        public virtual void OnRegister()
        {
            _orientatedView.wireUp += WireUpIntern;

            _screenId = uiFlow.GetScreenId(_orientatedView.viewId);

            _orientatedView.mediate += Mediate;
            _orientatedView.cleanUp += CleanUp;

            _orientatedView.SetOrientation(ScreenOrientation.Portrait);

            worldMapDragSignal.Dispatch();
        }

        public virtual void OnRemove()
        {
            // TearDown runs before the handlers are detached, so overrides can still use the wired
            // view.
            TearDown();

            _orientatedView.wireUp -= WireUpIntern;

            _orientatedView.mediate -= Mediate;
            _orientatedView.cleanUp -= CleanUp;

            _orientatedView.Remove();

            worldMapDragSignal.Dispatch();
        }

        protected virtual void WireUp()
        {
        }

        protected virtual void TearDown()
        {
        }

        protected virtual void Mediate(IMediatableView view)
        {
            mediateView.Dispatch(view);
        }

        public virtual void RefreshView()
        {
            // view is set only once wireUp has fired, so this needs WireUpIntern to have run
            // first.
            view.UnlockUI();
        }

        protected virtual void CleanUp()
        {
            mediatorCache.Remove(this);
        }

        protected virtual void OnOrientationChanged(ScreenOrientation newOrientation)
        {
            _orientatedView.SetOrientation(newOrientation);
        }

        private void WireUpIntern()
        {
            // The cast throws if the current view is not a T.
            view = (T)_orientatedView.currentView;

            WireUp();
        }
    }
}
