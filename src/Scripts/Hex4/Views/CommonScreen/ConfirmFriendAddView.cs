/*
 * Confirmation dialog whose Refresh writes descStr into descLabel and icon as the sprite name. Its
 * close and confirm clicks pass LockUI and raise OnClose or OnConfirm after ViewExitTime.
 */
using Alsanor.UI;
using System;

namespace Alsanor.Hex4 {
	public class ConfirmFriendAddView : WireableView, IConfirmFriendAddView {
		public UILabel descLabel;
		public UISprite iconSprite;

		public event Action OnClose;
		public event Action OnConfirm;

		public string descStr { get; set; }
		public string icon { get; set; }

		#region WireableView implementation
		public override void Refresh () {
			descLabel.text = descStr;
			// Both values are assigned as given on every Refresh, null included.
			iconSprite.spriteName = icon;
		}
		#endregion

		#region Button events
		public void OnCloseClick() {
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
