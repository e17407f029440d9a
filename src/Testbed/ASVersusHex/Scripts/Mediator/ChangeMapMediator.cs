/*
 * Runs the fade transition between the normal and event world maps. RefreshView starts the
 * animation once, guarded by isStartedChange, and picks the direction from whether EventWorldMap
 * is on the screen stack. On fade-in, resources are cleared, the change event is dispatched, and
 * 0.1 s later the target map is shown. On fade-out the guard is re-armed and the screen hidden.
 */
using System;
using UnityEngine;
using strange.extensions.signal.impl;
using Pitaya.Services;
using shaco;

namespace Alsanor.Hex4
{
    public class ChangeMapMediator : ManagedMediator<IChangeMapView>
    {
        private const string UI_EVENT_START_GAME = "!Start";
        private Action _onGameLoaded;
        /// <summary>
        /// Blocks a second RefreshView from restarting the animation until OnFadeOutDone clears it.
        /// </summary>
        private bool isStartedChange = false;
        private bool isToEventMap = false;
        [Inject]
        public IUser user { get; set; }

        [Inject]
        public ISettings settings { get; set; }

        [Inject]
        public IPitayaService pitaya { get; set; }

        [Inject]
        public IActivityConfig activity { get; set; }

        protected override void WireUp()
        {
            view.onFadeInDone += OnFadeInDone;
            view.onFadeOutDone += OnFadeOutDone;
        }

        protected override void TearDown()
        {
            view.onFadeInDone -= OnFadeInDone;
            view.onFadeOutDone -= OnFadeOutDone;
        }

        public override void RefreshView()
        {
            if (isStartedChange) {
                return;
            }
            isStartedChange = true;
            view.StartAnim(user.maxLevelIndex,activity.eventMap, activity.eventMapId);
            // Being on the event map means the transition goes back to the normal map; only the
            // trip to the event map updates the loading background.
            if (uiFlow.screenStack.Contains ("EventWorldMap")) {
                isToEventMap = false;
            } else {
                isToEventMap = true;
                view.updateLoadingBackgound();
            }        
        }

        #region Events Handles

        private void OnFadeInDone()
        {
            ResourcesReloadManager.ClearAll();
            // The change event is chosen from the current stack, while the map shown next uses
            // isToEventMap, which was fixed in RefreshView.
            if (uiFlow.screenStack.Contains ("EventWorldMap")) {
                managedViewEvent.Dispatch("!ChangeToNormalMap");
            } else {
                managedViewEvent.Dispatch("!ChangeToEventMap");
            }
            Loom.QueueOnMainThread(ChangeMap, 0.1f);
        }

        void ChangeMap() {
            if (isToEventMap) {
                managedViewEvent.Dispatch ("!ShowEventWorldMap");
            } else {
                managedViewEvent.Dispatch ("!ShowWorldMap");
            }
        }

        private void OnFadeOutDone()
        {
            isStartedChange = false;
            // base.OnHide is called explicitly, bypassing this class's OnHide override, which
            // deletes the view.
            base.OnHide();
        }
        #endregion

        protected override void OnHide()
        {
            //destroy resources
            _onGameLoaded = null;
            view.OnDelete();
        }

        private void Cancel()
        {
        }
    }
}
