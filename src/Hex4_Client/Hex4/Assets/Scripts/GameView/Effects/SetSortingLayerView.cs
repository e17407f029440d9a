/*
 * On active or passive swap events, moves every child SpriteRenderer to the sorting layer named
 * after the "target_layer" option's LayerId value, so the layer names must match the enum names.
 */
using UnityEngine;

namespace Alsanor.Hex4
{
	public class SetSortingLayerView : ComponentEventReceiverBase
	{
		public override float OnEvent(ItemEvents.Event itemEvent)
		{
			if(itemEvent.id == ItemEventId.SwapActive || itemEvent.id == ItemEventId.SwapPassive) {
				LayerId targetLayer = (LayerId)(int)itemEvent.options["target_layer"];
				SetChildrensSortingLayer(targetLayer);
			}
			return 0.0f;
		}

		void SetChildrensSortingLayer(LayerId targetLayer)
		{
			SpriteRenderer[] sprites = GetComponentsInChildren<SpriteRenderer>();
			foreach (var sprite in sprites) {
				sprite.sortingLayerName = targetLayer.ToString();
			}
		}
	}
}
