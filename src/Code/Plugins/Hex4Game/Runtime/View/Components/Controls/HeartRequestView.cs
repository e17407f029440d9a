/*
 * Raises onSend and onSelectAll when the send and select-all buttons are pressed, for
 * HeartRequestViewMediator to handle.
 */
using System;
using UnityEngine;
using Alsanor.Hex4;

namespace Alsanor.Hex4
{
	public class HeartRequestView : WireableView, IHeartRequestView
	{	
		
		public event Action onSend;
		public event Action onSelectAll;

		public void OnSend ()
		{
			onSend.Invoke();

		}

		public void OnSelectAll ()
		{
		onSelectAll.Invoke();
		}
	}
}
