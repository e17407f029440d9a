/*
 * Hits every Color5 item on the board on all its layers, then hits the neighbors of all of those
 * cells in one dispatch. Then it marks the companion activated and enters item handling.
 */
using System.Collections.Generic;
using Entitas;

namespace Alsanor.Hex4
{
	public class ActivateSkillDissolveGreenCompanion : ActivateCompanion
	{
		public ActivateSkillDissolveGreenCompanion ()
		{
		}

		[Inject]
		public HitAllLayersSignal hitAllLayers { get; set; }

		[Inject]
		public HitNeighborsSignal hitNeighbors { get; set; }

		public override void Execute ()
		{
			// The swept color; every other step matches the other dissolve companions.
			var colorId = ColorId.Color5;
			List<int> returnIndices = new List<int> ();
			for (var i = 0; i < board.count; i++) {
				var item = board.GetItemAt (LayerId.Items, i);
				if (item.HasComponent (CId.ItemColor)) {
					var colorComp = item.GetComponent<ItemColor> (CId.ItemColor);
					if (colorId == colorComp.id) {
						hitAllLayers.Dispatch(i, false);
						returnIndices.Add (i);
					}
				}
			}
			// Neighbor hits wait until every matching cell has been hit, so they go out as one
			// batch.
			hitNeighbors.Dispatch (returnIndices, false);

			ActivatedCompanion ();
			EnterHandleItemsPhase ();
		}
	}
}
