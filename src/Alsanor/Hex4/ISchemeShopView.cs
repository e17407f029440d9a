/*
 * A shop view whose only member is a cancel event.
 */
using System;

namespace Alsanor.Hex4
{
	public interface ISchemeShopView : IWireableView
	{
		event Action onCancel;
	}
}
