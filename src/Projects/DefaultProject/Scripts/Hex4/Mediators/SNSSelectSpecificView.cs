/*
 * Each platform button passes its share key to Select. Select and cancel both first ask LockUI for
 * the close time and drop the click when it refuses; otherwise the event fires after the exit
 * delay, so a second tap in that window does nothing.
 */
using System;

namespace Alsanor.Hex4
{
	// Chooses the SNS to share a picture on: Facebook, Instagram, LINE or Twitter.
	public class SNSSelectSpecificView : WireableView, ISNSSelectSpecificView
	{
		public const string SHARE_FACEBOOK = "facebook";
		public const string SHARE_INSTGRAM = "instagram";
		public const string SHARE_LINE = "line";
		public const string SHARE_TWITTER = "twitter";

		public event Action onCancel;
		public event Action<string> onSNSSelect;

		#region Button events
		public void OnFacebookClick() {
			Select(SHARE_FACEBOOK);
		}

		public void OnInstagramClick() {
			Select(SHARE_INSTGRAM);
		}

		public void OnLineClick() {
			Select(SHARE_LINE);
		}

		public void OnTwitterClick() {
			Select(SHARE_TWITTER);
		}

		public void OnCancelClick() {
			if (!LockUI(ViewCloseTime))
			{
				return;
			}

			StartCoroutine(DelayInvoke(onCancel, ViewExitTime));
		}
		#endregion

		/// <summary>
		/// The lambda captures sns, so the delayed call sends the key of the button that was
		/// pressed.
		/// </summary>
		private void Select(string sns) {
			if (!LockUI(ViewCloseTime))
			{
				return;
			}

			StartCoroutine(DelayInvoke(() => onSNSSelect(sns), ViewExitTime));
		}
	}
}
