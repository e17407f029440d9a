/*
 * Visits every board index and checks whether the item on the items layer carries the Rotating
 * component.
 */
using UnityEngine;
using strange.extensions.injector.api;

namespace Alsanor.Hex4
{
	public class RotateCannons : strange.extensions.command.impl.Command
	{
		[Inject]
		public IBoard board{ get; set; }

		public override void Execute()
		{
			foreach(var i in board.allIndices) {
				var item = board.GetItemAt(LayerId.Items, i);
				if(item.HasComponent(CId.Rotating)) {
				}
			}
		}
	}
}
