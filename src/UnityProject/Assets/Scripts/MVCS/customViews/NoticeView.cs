/*
 * Notice view that opens and closes a "Mail" animation. OnNotice toggles it and blocks further
 * input for one second; OnEsc closes it if open. Both raise onNotice, and cancel is raised after a
 * short delay if the UI lock allows.
 */
using UnityEngine;
using System;

namespace Alsanor.Hex4
{
	public class NoticeView : WireableView, INoticeView
	{
		private bool isNotice = false;

		public event Action onCancel;
		public event Action onNotice;

		private bool acceptInput = true;

		public void OnEsc()
		{			
			if (!LockUI(0.4f))
			{
				return;
			}
			if(onNotice != null)
			{
				Animation animation = GetComponent<Animation>();
				if(isNotice)
				{
					// Speed -1 starting from the clip's end plays it backwards, closing the
					// notice.
					animation["Mail"].speed = -1;
					animation["Mail"].time = animation["Mail"].length;
					animation.wrapMode = WrapMode.Once;
					animation.Play("Mail");
					isNotice = false;
					// Re-enables input at once, so a pending one-second reset only sets it again.
					ResetInput();
				}
				onNotice();
			}
		}

		public void OnCancel()
		{
			if (!LockUI(0.4f))
			{
				return;
			}
			StartCoroutine(DelayInvoke(onCancel, 0.2f));
		}

		public void OnNotice()
		{
			if(acceptInput)
			{
				acceptInput = false;
				if(onNotice != null)
				{
					// onNotice is raised before the animation, in either direction.
					onNotice();
					Animation animation = GetComponent<Animation>();
					if(isNotice)
					{
						animation["Mail"].speed = -1;
						animation["Mail"].time = animation["Mail"].length;
						animation.wrapMode = WrapMode.Once;
						animation.Play("Mail");
						isNotice = false;
					}
					else
					{
						animation["Mail"].speed = 1;
						animation["Mail"].time = 0;
						animation.wrapMode = WrapMode.Once;
						animation.Play("Mail");
						isNotice = true;
					}
				}
				// Invoke finds the method by name, so this string must match ResetInput.
				Invoke("ResetInput", 1.0f);
			}
		}

		void ResetInput()
		{
			acceptInput = true;
		}
	}
}
