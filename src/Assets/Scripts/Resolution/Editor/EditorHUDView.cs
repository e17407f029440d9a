/*
 * Unity view for the editor HUD that turns UI button callbacks and keyboard input into events for
 * its mediator. Every event starts with an empty delegate, so it can be invoked without a null
 * check. Update polls keys only while isVisible is true. Arrows cycle the brush or category, Space
 * raises brush selection, Escape and 1 to 9 pick brush indices 0 to 9, and categoryKeys map to
 * category indices. SetBrush passes a sprite id to the brush component.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Alsanor.Hex4 {
	/// <summary>
	/// Editor HUD view
	/// </summary>
	public class EditorHUDView : WireableView, IEditorHUDView
	{
		public event Action onSelectBrush = () => {};
		public event Action onPlay = () => {};
		public event Action onLevelSettings = () => {};
		public event Action<bool> onClose = delegate {};
		public event Action onAdd = () => {};
		public event Action onSubtract = () => {};
		public event Action<int> onCycleBrush = delegate {};
		public event Action<int> onCycleCategory = delegate {};
		public event Action<int> onSetBrush = delegate {};
		public event Action<int> onSetCategory = delegate {};
		
		public IList<KeyCode> categoryKeys { private get; set; }
		
		public EditorBrush brush;
		
		public bool isVisible { get; set; }
		
		public void OnSelectBrush () {
			onSelectBrush();
		}
		
		public void OnPlay () {
			onPlay();
		}

		public void OnLevelSettings () {
			onLevelSettings();
		}
		
		/// <summary>
		/// Discard and Save share onClose, with false meaning changes are dropped and true meaning
		/// they are kept.
		/// </summary>
		public void OnDiscard () {
			onClose(false);
		}
		
		public void OnSave () {
			onClose(true);
		}

		public void OnAdd () {
			onAdd();
		}
		
		public void OnSubtract () {
			onSubtract();
		}
		
		public void SetBrush (string spriteId) {
			brush.spriteId = spriteId;
		}

		private void Update () {
			if (isVisible) {
				if (Input.GetKeyDown(KeyCode.LeftArrow)) {
					onCycleBrush(-1);
				}
				if (Input.GetKeyDown(KeyCode.RightArrow)) {
					onCycleBrush(1);
				}
				if (Input.GetKeyDown(KeyCode.UpArrow)) {
					onCycleCategory(-1);
				}
				if (Input.GetKeyDown(KeyCode.DownArrow)) {
					onCycleCategory(1);
				}
				if (Input.GetKeyDown(KeyCode.Space)) {
					OnSelectBrush();
				}

				// The position in the shortcut array is the brush index sent: Escape gives 0 and
				// Alpha1 gives 1.
				for (int i = 0; i < BRUSH_KEYBOARD_SHORTCUTS.Length; i++) {
					if (Input.GetKeyDown(BRUSH_KEYBOARD_SHORTCUTS[i])) {
						onSetBrush(i);
					}
				}
				
				// categoryKeys must be set before the view becomes visible. The break sends at
				// most one category per frame, the first matching key in list order.
				for (int i = 0, cnt = categoryKeys.Count; i < cnt; i++) {
					KeyCode key = categoryKeys[i];
					if (Input.GetKeyDown(key)) {
						onSetCategory(i);
						break;
					}
				}
			}
		}
		
		private static KeyCode[] BRUSH_KEYBOARD_SHORTCUTS = new KeyCode[] { KeyCode.Escape, KeyCode.Alpha1, KeyCode.Alpha2, KeyCode.Alpha3, KeyCode.Alpha4, KeyCode.Alpha5, KeyCode.Alpha6, KeyCode.Alpha7, KeyCode.Alpha8, KeyCode.Alpha9 };
	}
}
