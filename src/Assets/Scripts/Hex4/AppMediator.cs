/*
 * Mediates the application root view. On registration it passes the root view's background and
 * uGUI animation children to the mediation dispatcher. It then builds four NGUI sub-screens from
 * prefab paths and dispatches each one the same way. A sub-screen is created only while its field
 * is still null, so a view assigned to one of the public fields before OnRegister is kept instead
 * of replaced. OnRemove runs the base teardown and then calls Remove on every child it can reach.
 */
using System.Collections.Generic;
using UnityEngine;
using Pitaya;
using Alsanor.ThreadSafe;
using Alsanor.Utils;

namespace Alsanor.Hex4
{
    public class AppMediator : Alsanor.Strange.Mediators.Mediator<IAppView>
    {
        /// <summary>
        /// Private, unlike the three public sub-view fields below, and the only sub-view field that
        /// OnRemove resets to null.
        /// </summary>
        private Alsanor.Strange.Mediators.IMediatableView _net_scout_view;
        public Alsanor.Strange.Mediators.IMediatableView _tutorialView;
        public Alsanor.Strange.Mediators.IMediatableView _uiAnimationView;
        public Alsanor.Strange.Mediators.IMediatableView _identityConflictView;
        public override void OnRegister()
        {
            mediateView.Dispatch(view.backgroundView);
            mediateView.Dispatch(view.uiAnimation_ugui);
            if (_net_scout_view == null)
            {
                _net_scout_view = CreateNGUISubView("Prefabs/UI/NGUI/NetScoutScreen");
            }

            if (_tutorialView == null)
            {
                _tutorialView = CreateNGUISubView("Prefabs/UI/NGUI/CommonTutorialUIScreen");
            }
            if (_uiAnimationView == null)
            {
                _uiAnimationView = CreateNGUISubView("Prefabs/UI/NGUI/UIAnimationScreen");
            }
            if (_identityConflictView == null)
            {
                _identityConflictView = CreateNGUISubView("Prefabs/UI/NGUI/IdentityConflictScreen");
            }
           
        }
        public override void OnRemove()
        {
            // Base teardown runs first. Each child Remove is guarded by a null check, so a
            // sub-view that was never created is skipped.
            base.OnRemove();
            if (_net_scout_view != null)
            {
                _net_scout_view.Remove();
                _net_scout_view = null;
            }
            if (view.backgroundView != null)
            {
                view.backgroundView.Remove();
            }
            if (view.uiAnimation_ugui != null)
            {
                view.uiAnimation_ugui.Remove();
            }
            if (_tutorialView != null)
            {
                _tutorialView.Remove();
            }
            if (_uiAnimationView != null)
            {
                _uiAnimationView.Remove();
            }
            if (_identityConflictView != null)
            {
                _identityConflictView.Remove();
            }
        }
        /// <summary>
        /// Looks up the NGUI root and instantiates the prefab at the given path under it. It
        /// dispatches the new view for mediation before returning it, so the caller can store it
        /// and remove it later.
        /// </summary>
        private Alsanor.Strange.Mediators.IMediatableView CreateNGUISubView(string viewId)
        {
            IUIRootView _uiRootView = ViewUtilitites.GetUIRootView(UIScreenTypeId.NGUI);
            Alsanor.Strange.Mediators.IMediatableView _view = _uiRootView.CreateSubView(viewId);
            mediateView.Dispatch(_view);
            return _view;
        }
       
    }
}
