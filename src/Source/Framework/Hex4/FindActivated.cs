/*
 * Scans every board index, across all layers, and appends each entity carrying Activated to the
 * injected list. The list is not cleared first, so the caller passes a fresh one.
 */
using System.Collections.Generic;
using Entitas;
using strange.extensions.command.impl;
using strange.extensions.signal.impl;
using UnityEngine;
using Alsanor.Hex4;

namespace Alsanor.Hex4 {
	public class FindActivatedSignal : Signal<IList<Entity>>
	{
	}


	public class FindActivated : Command {

		[Inject]
		public IList<Entity> activatedItems { get; set; }

		[Inject]
		public IBoard board { get; set; }

		public override void Execute() {
			for (int i = 0; i < board.count; ++i) {
				CheckItemsAt(i);
			}
		}

		private void CheckItemsAt(int index)
		{
			var items = board.GetItemsAt(index);
			foreach (var item in items) {
				if (item.HasComponent(CId.Activated)) {
					activatedItems.Add(item);
				}
			}
		}

	}
}
