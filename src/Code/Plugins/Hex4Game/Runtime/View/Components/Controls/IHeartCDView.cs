/*
 * The events the heart CD view raises for HeartCDViewMediator, its registered mediator.
 */
using System;

namespace Alsanor.Hex4
{
	public interface IHeartCDView : IWireableView
	{
		event Action onCancel;
		event Action onFriend;
	}
}
