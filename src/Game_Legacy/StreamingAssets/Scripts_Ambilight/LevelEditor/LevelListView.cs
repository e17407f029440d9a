/*
 * Builds and drives the level editor's scrollable list of level entries, and turns button and key
 * presses into events for a listener. AddItem places or reuses one item per index, and each item's
 * selection is passed on through onSelected. SetSelectedItem clears the previous highlight, marks
 * the new item and scrolls to it. The button handlers raise their matching events, and GoToLevel
 * raises onGoTo with the typed number. While isVisible is true, Update pages the scroll view and
 * reports the first pressed key in levelKeys, so levelKeys must be assigned before that happens.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Alsanor.Hex4 {
	public class LevelListView : WireableView, ILevelListView, ILevelSelectorView {
		/// <summary>
		/// Local Y of item 0; later items stack downward from here by sprite height plus spacing.
		/// </summary>
		private const int itemsYOffset = 840;

		public UIScrollView scrollView;
		public LevelListItem itemPrefab;

		public int spacing;

		public int itemsXOffset;

		public UILabel goLevel;

		private readonly List<LevelListItem> _displayedItems = new List<LevelListItem>();

		/// <summary>
		/// -1 means nothing is selected yet, and _resetSelect ignores any index outside the list.
		/// </summary>
		private int _iPrevSelectIndex = -1;

		/// <summary>
		/// These start as empty delegates so they can be invoked without null checks; the three
		/// below start null.
		/// </summary>
		private Action<int> _onSelectedSignal = delegate {};
		private Action _onDeleteSignal = delegate {};
		private Action _onNewSignal = delegate {};
		private Action _onCloneSignal = delegate {};
		private Action _onUpSignal = delegate {};
		private Action _onDownSignal = delegate {};
		private Action<int> _onGoToSignal;
		private Action _onTriggerLevelActionSignal;
		private Action<KeyCode> _onLevelKeySignal;

		public event Action<int> onSelected {
			add { _onSelectedSignal += value; }
			remove { _onSelectedSignal -= value; }
		}

		public event Action onDelete {
			add { _onDeleteSignal += value; }
			remove { _onDeleteSignal -= value; }
		}

		public event Action onNew {
			add { _onNewSignal += value; }
			remove { _onNewSignal -= value; }
		}

		public event Action onClone {
			add { _onCloneSignal += value; }
			remove { _onCloneSignal -= value; }
		}

		public event Action onUp {
			add { _onUpSignal += value; }
			remove { _onUpSignal -= value; }
		}
		public event Action onDown {
			add { _onDownSignal += value; }
			remove { _onDownSignal -= value; }
		}

		public event Action<int> onGoTo {
			add { _onGoToSignal += value; }
			remove { _onGoToSignal -= value; }
		}

		public event Action onTriggerLevelAction {
			add { _onTriggerLevelActionSignal += value; }
			remove { _onTriggerLevelActionSignal -= value; }
		}

		public event Action<KeyCode> onLevelKey {
			add { _onLevelKeySignal += value; }
			remove { _onLevelKeySignal -= value; }
		}

		public HashSet<KeyCode> levelKeys { private get; set; }

		/// <summary>
		/// Reuses the item already at index, or instantiates the prefab under the scroll view. A
		/// new item is appended to the end of _displayedItems, so its list position matches index
		/// only when indices arrive in order from 0.
		/// </summary>
		public void AddItem(int index, string title, int levelNum) {
			GameObject go = null;
			if(index >= _displayedItems.Count) {
				go = NGUITools.AddChild(scrollView.gameObject, itemPrefab.gameObject);
			} else {
				go = _displayedItems[index].gameObject;
			}
			go.name = index.ToString();

			var dragScrollView = go.GetComponent<UIDragScrollView>();
			dragScrollView.scrollView = scrollView;

			var item = go.GetComponent<LevelListItem>();
			item.index = index;
			item.title = title;
			item.level = levelNum;
			item.onSelected += OnSelected;

			var sprite = go.GetComponent<UISprite>();
			var xyz = sprite.transform.localPosition;
			xyz.x = itemsXOffset;
			// Example: sprite height 100, spacing 10 and index 2 give y = -2 * 110 + 840 = 620.
			xyz.y = -index * (sprite.height + spacing) + itemsYOffset;
			sprite.transform.localPosition = xyz;

			if (index >= _displayedItems.Count) {
				_displayedItems.Add(item);
			}
		}

		/// <summary>
		/// Only detaches this view's handler from each item; the item objects stay where they are.
		/// </summary>
		public void CleanUp() {
			for(var i=0; i<_displayedItems.Count; ++i) {
				var item = _displayedItems[i];
				item.onSelected -= OnSelected;
			}
		}

		private void OnSelected(int index) {
			_onSelectedSignal(index);
		}

		public void OnDelete() {
			_onDeleteSignal();
		}

		public void OnNew() {
			_onNewSignal();
		}

		public void OnClone() {
			_onCloneSignal();
		}

		public void OnUp() {
			_onUpSignal();
		}

		public void OnDown() {
			_onDownSignal();
		}

		public void GoToLevel() {
			if(!string.IsNullOrEmpty(goLevel.text))	// textfield is not empty
			{
				var level = Int32.Parse(goLevel.text);
				_onGoToSignal(level);
			}
		}

		private void Goto(int index) {
			var panel = scrollView.GetComponent<UIPanel>();

			var p = transform.localPosition;
			// Trace: index 0 puts the scroll view at y -940 and the clip offset at y 940 - 80 =
			// 860. Each further index adds 209 to the y position.
			scrollView.transform.localPosition = new Vector3(p.x, 209 * index - 940, p.z);
			panel.clipOffset = new Vector2(panel.clipOffset.x, -scrollView.transform.localPosition.y - 80);

			// Below index 9, the scroll view's own ResetPosition runs after the manual placement.
			if(index < 9) {
				scrollView.ResetPosition();
			}
		}
	
		public void UpdateScrollView(int dir) {
			scrollView.Scroll(dir * 10);
		}

		/// <summary>
		/// The previous selection is cleared first, even when isSelected is false. The index must
		/// lie within _displayedItems.
		/// </summary>
		public void SetSelectedItem(int index, bool isSelected) {
			_resetSelect();
			_iPrevSelectIndex = index;

			_displayedItems[index].isSelected = isSelected;
			Goto(index);
		}

		public void TriggerLevelAction() {
			if (_onTriggerLevelActionSignal != null)	{
				_onTriggerLevelActionSignal();
			}
		}

		private void _resetSelect() {
			if (_iPrevSelectIndex >= 0 && _iPrevSelectIndex < _displayedItems.Count) {
				_displayedItems [_iPrevSelectIndex].isSelected = false;
			}
		}

		public bool isVisible { get; set; }

		private void Update() {
			if(isVisible)
			{
				// The page step grows with the item count; for example, 20 items scroll by 13 per
				// key press.
				float movementAmount = _displayedItems.Count * 0.65f;
				if (Input.GetKeyDown (KeyCode.PageUp)) {
					scrollView.Scroll (movementAmount);
				}
				if (Input.GetKeyDown (KeyCode.PageDown)) {
					scrollView.Scroll (-movementAmount);
				}

				// The break limits each frame to one report: the first pressed key in the set's
				// enumeration order.
				foreach (var key in levelKeys) {
					if (Input.GetKeyDown (key)) {
						_onLevelKeySignal (key);
						break;
					}
				}
			}
		}
	}
}
