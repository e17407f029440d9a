/*
 * A view whose only members are a cancel and a select-item event.
 */
using System;

namespace Alsanor.Hex4
{
	public interface IItemShopView : IWireableView
	{
		event Action onCancel;
		event Action onSelectItem;
	}
}
