/*
 * Confirmation dialog showing a description and a profile picture. Refresh copies descStr and icon
 * onto the label and the sprite, and each button handler passes LockUI before raising OnClose or
 * OnConfirm after ViewExitTime.
 */
using Alsanor.UI;
using shaco;
using UnityEngine;
using System;

namespace Alsanor.Hex4 {
	public class ConfirmDeleteFriendView : WireableView, IConfirmDeleteFriendView {

        public UILabel descLabel;
        public UI2DSprite profilePic;

		public event Action OnClose;
		public event Action OnConfirm;

		public string descStr { get; set; }
        public Sprite icon { get; set; }
        public string num { get; set; }

		#region WireableView implementation

		public override void Refresh () {
            descLabel.text = descStr;
            // A null icon keeps the picture already on profilePic.
            if (icon != null)
            {
			profilePic.sprite2D = icon;
            }
		}
        
		#endregion

		#region Button events
		// Call this method on UI button click event

		public void OnCloseClick() {
			// A click refused by LockUI raises nothing.
			if (!LockUI(ViewCloseTime))
			{
				return;
			}
            
			StartCoroutine(DelayInvoke(OnClose, ViewExitTime));
		}


		public void OnConfirmClick() {
			if (!LockUI(ViewCloseTime))
			{
				return;
			}
            
			StartCoroutine(DelayInvoke(OnConfirm, ViewExitTime));
		}
		#endregion

		public void ShowMessage(){
		}

		public void HideMessage(){
		}
    }
} // namespace Alsanor.Hex4
