/*
 * A view whose only member is a cancel event.
 */
using System;

namespace Alsanor.Hex4
{
	public interface ISendEnergyRequestView : IWireableView
	{
		event Action onCancel;
	}
}
