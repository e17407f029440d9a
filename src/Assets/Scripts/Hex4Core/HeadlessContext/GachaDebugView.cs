/*
 * Holds gacha debug settings assigned from outside and raises onGacha from OnGacha only when both
 * themeID and gachaTimes are positive; newItemPoint and oldItemPoint are only stored.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Alsanor.Hex4 {
	public class GachaDebugView : Alsanor.Strange.Mediators.MediatableView, IGachaDebugView {
		public event Action onGacha;
		public int themeID { get; set; }
		public int newItemPoint { get; set; }
		public int oldItemPoint { get; set; }
		public int gachaTimes { get; set; }

		public void OnGacha () {
			if (themeID > 0 && gachaTimes > 0) {
				onGacha.Invoke ();
			}
		}
	}
}
