/*
 * Dialog whose only action raises onCancel 0.2 s after a click, when LockUI(0.4f) allows it.
 */
using UnityEngine;
using System;

namespace Alsanor.Hex4 {
	public class SendEnergyRequestView : WireableView, ISendEnergyRequestView {

		public event Action onCancel;

		public void OnCancel()	{
			if (LockUI(0.4f)) {
				StartCoroutine(DelayInvoke(onCancel, 0.2f));
			}
		}
	}
}
