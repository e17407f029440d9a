/*
 * On/off toggle button: it keeps a boolean state, shows it by switching a sprite name and two
 * optional objects, and tells subscribers the new state on every switch.
 */
using System;
using UnityEngine;

namespace Alsanor.Hex4
{
	public class OptionButtonView : MonoBehaviour
	{
		public UISprite toggle;
		public GameObject toggleOn;
		public GameObject toggleOff;
		public int toggleX = 57;
		bool _isOn;

		/// <summary>
		/// Starts as an empty delegate, so _onToggle is never null and can be invoked without a
		/// check.
		/// </summary>
		Action<bool> _onToggle = (state) => {};

		public event Action<bool> onToggle
		{
			add{
				_onToggle += value;
			}
			remove{
				_onToggle -= value;
			}
		}

        /// <summary>
        /// Each call adds the handler again, so calling Init twice makes the handler fire twice per
        /// switch.
        /// </summary>
        public void Init( bool state, string option, string left, string right, Action<bool> toggle )
        {
			_isOn = state;
			if( toggle != null )
				_onToggle += toggle;
			SetToggle();
		}

		public void SwitchtToggle()
		{
			_isOn = !_isOn;
			SetToggle();
			// State and visuals are updated before listeners hear about the change.
			_onToggle(_isOn);
		}

        private void SetToggle()
        {
			if( toggle != null )
				toggle.spriteName = _isOn? "common_ON_botton": "common_OFF_botton";
			if( toggleOn != null )
				toggleOn.SetActive(_isOn);
			if( toggleOff != null )
				toggleOff.SetActive(!_isOn);
		}
    }
}
