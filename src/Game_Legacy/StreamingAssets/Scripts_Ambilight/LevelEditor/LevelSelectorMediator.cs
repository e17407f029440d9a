/*
 * Lets the user type a level number on the keyboard and jumps to that level. OnRegister gives the
 * view the digit, Escape and Enter keys to watch and subscribes to its key event, and OnRemove
 * unsubscribes. Digits collect in _levelKeys; Escape clears them, while Enter or a third digit
 * turns them into a number, selects the matching entry, sets the current level and dispatches
 * "!StartLevel".
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Alsanor.Hex4 {
	/// <summary>
	/// Level selector mediator.
	/// Uses Alsanor.Strange
	/// </summary>
	public class LevelSelectorMediator : Alsanor.Strange.Mediators.Mediator<ILevelSelectorView> {
		[Inject]
		public ILevelEditor editor { get; set; }
		[Inject]
		public ILevelList levels { get; set; }
		[Inject]
		public ManagedViewEventSignal managedViewEvent { get; set; }

		// mediated with the level list's screen, whose ManagedView holds the LevelListView: that view
		public override void SetView(Alsanor.Strange.Mediators.IMediatableView v) {
			OrientatedView screen = v as OrientatedView;
			base.SetView(screen != null ? screen.portraitView : v);
		}

		public override void OnRegister() {
			view.levelKeys = new HashSet<KeyCode> { KeyCode.Alpha0, KeyCode.Alpha1, KeyCode.Alpha2, KeyCode.Alpha3, KeyCode.Alpha4, KeyCode.Alpha5, KeyCode.Alpha6, KeyCode.Alpha7, KeyCode.Alpha8, KeyCode.Alpha9, KeyCode.Escape, KeyCode.Return, KeyCode.KeypadEnter };
			view.onLevelKey += OnLevelKey;
			base.OnRegister ();
		}

		public override void OnRemove() {
			view.onLevelKey -= OnLevelKey;
			base.OnRemove ();
		}

		/// <summary>
		/// Digit keys typed since the last reset, kept in typing order.
		/// </summary>
		private readonly IList<KeyCode> _levelKeys = new List<KeyCode>();

		private void OnLevelKey(KeyCode key) {
			switch (key) {
			case KeyCode.Escape:
				ResetLevelKeys ();
				break;
			case KeyCode.Return:
			case KeyCode.KeypadEnter:
				ParseLevelKeys ();
				break;
			default:
				AddLevelKey (key);
				break;
			}
		}

		private void AddLevelKey(KeyCode key) {
			_levelKeys.Add (key);
			if (_levelKeys.Count == 3) {
				ParseLevelKeys ();
			}
		}

		private void ParseLevelKeys() {
			var levelNum = 0;
			for (var i = 0; i < _levelKeys.Count; i++) {
				levelNum *= 10;
				var key = _levelKeys [i];
				// Alpha0 to Alpha9 are consecutive KeyCode values, so the subtraction gives the
				// digit.
				levelNum += key - KeyCode.Alpha0;
			}

			ResetLevelKeys ();

			// The number is clamped to 1..count and made zero-based. For example, keys 0, 4, 2
			// give 42, and with 30 levels the index is min(30, 42) - 1 = 29. Empty input gives 0,
			// then -1, then 0, which is the first entry.
			var index = Math.Min (levels.levels.Count, levelNum) - 1;
			index = Math.Max (0, index);
			editor.selectedIndex = index;
			var level = levels.levels [index];
			// The current level index comes from the entry's own levelNum, not from its position
			// in the list.
			levels.currentLevelIndex = level.levelNum - 1;
			managedViewEvent.Dispatch ("!StartLevel");
		}

		private void ResetLevelKeys() {
			_levelKeys.Clear ();
		}
	}
}
