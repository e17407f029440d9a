/*
 * Hosts one shared sub-view: a high-score list when the Facebook state is logged in, and a connect
 * prefab otherwise. The sub-view, its prefab path and the container that holds it are static, so
 * every container shares a single instance. FacebookStatusChanged swaps the sub-view only from the
 * holder or when no holder is set. Refresh moves it under the calling container and makes that
 * container the holder, and title visibility is reapplied after each of these calls.
 */
using UnityEngine;
using Alsanor.Strange.Mediators;

namespace Alsanor.Hex4
{
    public class FacebookContainerView : MediatableView, IFacebookContainerView
    {
		private static MediatableView _subView;
		public bool _hideTitle = false;
		public string _prefabPath = string.Empty;
		private static string _currentActivePrefab = string.Empty;
		private static FacebookContainerView _currentHolder = null;
		
		public IMediatableView subView
		{
			get
			{
				return _subView;
			}
		}

        public bool FacebookStatusChanged(FacebookState state)
        {
			bool changedChild = false;
			bool isConnected = state == FacebookState.LoggedIn;
			// An empty _prefabPath falls back to the default connect prefab.
			string selectedView = _prefabPath != string.Empty ? _prefabPath : "Prefabs/UI/NGUI/ConnectView";
			string activePrefab = isConnected ? "Prefabs/UI/NGUI/HighscoreView" : selectedView;
			
			// If _currentHolder is null this is the initial Start or something got messed up.
			// If _currentHolder equals this, you are probably changing stuff in the inspector.
			if (_currentHolder == null || _currentHolder == this)
			{
				// Only change output if different or the subview is gone
				if (activePrefab != _currentActivePrefab || _subView == null)
				{
					if ( _subView != null )
					{
						_subView.Remove();
					}
					
					_subView = ViewUtilitites.CreateSubView(activePrefab, this.gameObject) as MediatableView;
					_currentActivePrefab = activePrefab;
					changedChild = true;
				}
			}
            SetTitleVisibility();
            return changedChild;
        }

        public void Refresh()
        {
			if ( _subView != null )
			{
				_subView.gameObject.transform.parent = this.transform;
				_subView.transform.localPosition = Vector3.zero;
				_currentHolder = this;
			}
            SetTitleVisibility();
        }

        public void SetTitleVisbility(bool vis)
        {
            // Stores the inverse flag so that OnEnable and later swaps reapply the same setting.
            _hideTitle = !vis;
            SetTitleVisibility();
        }

        void OnEnable()
        {
            SetTitleVisibility();
        }

        private void SetTitleVisibility()
        {
            // Handles both kinds of sub-view and sets the title of whichever component is present.
            if(_subView != null)
            {
                var hvh = _subView.GetComponent<HighscoreView>();
                if(hvh != null)
                {
                    NGUITools.SetActive(hvh.title.gameObject, !_hideTitle);
                }
                var cvh = _subView.GetComponent<ConnectView>();
                if(cvh != null)
                {
                    NGUITools.SetActive(cvh.titleLabel.gameObject, !_hideTitle);
                }
            }
        }
    }
}
