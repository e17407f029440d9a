/*
 * Share menu view: each button passes the UI lock, then raises its event at once. Every event
 * needs a subscriber, since they are invoked without a null check.
 */
using UnityEngine;
using System;
using Alsanor.Hex4;

namespace Alsanor.Hex4
{
	public class MypageShareView : WireableView,IMypageShareView
	{
		public event Action onCancel;
		public event Action onLine;
		public event Action onTwitter;
		public event Action onFacebook;

		#region UI Functions
		public void OnCancel()
		{
			if (!LockUI(0.4f))
			{
				return;
			}
			onCancel();
		}

		public void OnLine()
		{
			if (!LockUI(0.4f))
			{
				return;
			}
			onLine();
		}

		public void OnFacebook()
		{
			if (!LockUI(0.4f))
			{
				return;
			}
			onFacebook();
		}

		public void OnTwitter()
		{
			if (!LockUI(0.4f))
			{
				return;
			}
			onTwitter();
		}

		#endregion
	}
}
