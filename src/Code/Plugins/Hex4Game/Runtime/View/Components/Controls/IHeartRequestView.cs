/*
 * The events the heart request view raises for HeartRequestViewMediator, its registered mediator.
 */
using System;

namespace Alsanor.Hex4
{
	public interface IHeartRequestView : IWireableView
	{
		event Action onSend;
		event Action onSelectAll;
	}
}
