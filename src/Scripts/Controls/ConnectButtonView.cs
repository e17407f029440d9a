/*
 * Login button view. Its text, enabled state and visibility are set as properties but only applied
 * when Refresh runs, and clicks are forwarded through the onClick event.
 */
using UnityEngine;
using System;
using Alsanor.Strange.Mediators;

namespace Alsanor.Hex4
{
    public class ConnectButtonView : MediatableView, IConnectButtonView
    {
        public bool useLogout = false;
        public UILabel loginButtonLabel;

        private UIButton _button;

        /// <summary>
        /// Starts with an empty handler so OnButtonClick can invoke it with no subscribers.
        /// </summary>
        public event Action onClick = delegate {};

        public bool canLogout
        {
            get { return useLogout; }
        }

        public string loginButtonText { private get; set; }
        public bool isActive { private get; set; }
        public bool isVisible { private get; set; }
		
		protected override void Awake () {
            _button = GetComponent<UIButton>();

            // Defaults are set before base.Awake, so a Refresh before anything is assigned shows a
            // visible, enabled button.
            isVisible = true;
            isActive = true;

            base.Awake();
		}

        public void Refresh()
        {
            NGUITools.SetActive(gameObject, isVisible);

            if (loginButtonLabel != null)
            {
                loginButtonLabel.text = loginButtonText;
            }

            if (_button != null)
            {
                _button.isEnabled = isActive;
            }
        }

        public void OnButtonClick()
        {
            onClick();
        }
    }
}
