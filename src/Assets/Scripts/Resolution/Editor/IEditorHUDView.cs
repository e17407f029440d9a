/*
 * Editor HUD contract: events for picking, cycling and setting brushes and categories, for play,
 * close, add and subtract, plus setters for category keys, visibility and the brush sprite.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Alsanor.Hex4
{
	public interface IEditorHUDView : IWireableView
	{
		event Action onSelectBrush;
		event Action onPlay;
		event Action<bool> onClose;
		event Action onAdd;
		event Action onSubtract;
		event Action<int> onCycleBrush;
		event Action<int> onCycleCategory;
		event Action<int> onSetBrush;
		event Action<int> onSetCategory;
		IList<KeyCode> categoryKeys { set; }
		bool isVisible { get; set; }
		void SetBrush(string spriteId);
	}
}
