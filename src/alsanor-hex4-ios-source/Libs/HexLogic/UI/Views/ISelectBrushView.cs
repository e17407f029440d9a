/*
 * The brush picker: brushes are added by index and sprite, then selected by index.
 */
using System;

namespace Alsanor.Hex4
{
	public interface ISelectBrushView : IWireableView
	{
		event Action onClose;
		event Action<int> onSelect;
		void AddBrush(int index, string spriteId);
	}
}
