/*
 * One row of the editor level list. Setting level writes its number into the index label, title
 * fills the title label, and isSelected tints the background pale green or white. A click raises
 * onSelected with the row index.
 */
using System;
using UnityEngine;

namespace Alsanor.Hex4 {
	/// <summary>
	/// Level list item.
	/// </summary>
	public class LevelListItem : MonoBehaviour {

		public UISprite background;
		private int _index;
		public int index {
			get {
				return _index;
			}
			set {
				_index = value;
			}
		}
		private int _level;
		public int level {
			get {
				return _level;
			}
			set {
				_level				= value;
				indexLabel.text		= _level.ToString();
			}
		}
		public bool isSelected {
			set {
				UnityEngine.Color bgColor;
				if (!value) {
					bgColor = new UnityEngine.Color(1, 1, 1);
				} else {
					bgColor = new UnityEngine.Color(0.5f, 0.8f, 0.5f);
				}
				background.color = bgColor;
			}
		}
		public string title {
			set {
				titleLabel.text = value;
			}
		}
		public UILabel indexLabel;
		public UILabel titleLabel;

		public event Action<int> onSelected = delegate {};

		public void OnClick () {
			onSelected(index);
		}
	}
}
