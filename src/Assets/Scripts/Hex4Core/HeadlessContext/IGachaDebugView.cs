/*
 * A debug panel that runs gacha pulls for a theme, with its new and old item points and the number
 * of pulls.
 */
using System;
using Alsanor.Strange.Mediators;

namespace Alsanor.Hex4
{
	public interface IGachaDebugView : IMediatableView
	{
		event Action onGacha;
		int themeID { get; set; }
		int newItemPoint { get; set; }
		int oldItemPoint { get; set; }
		int gachaTimes { get; set; }
	}
}
