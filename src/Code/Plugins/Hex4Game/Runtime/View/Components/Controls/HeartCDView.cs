/*
 * Forwards the cancel and friend button presses as the onCancel and onFriend events for its
 * mediator.
 */
using System;
using UnityEngine;
using Alsanor.Hex4;

namespace Alsanor.Hex4
{
	public class HeartCDView : WireableView, IHeartCDView
	{	
		
		public event Action onCancel;
		public event Action onFriend;

		public void OnCancel ()
		{
			onCancel.Invoke();

		}

		public void OnFreind ()
		{
			
		onFriend.Invoke();
		}
	}
}
