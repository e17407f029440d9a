/*
 * Handles wheel events after each event's delay. SetColorCount and UpdateWheelRemainColors choose
 * the light collection whose size matches the color count, hide the rest and the trigger object,
 * and reset every light. ActivateColor and Triggered then act on that chosen collection.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Alsanor.Hex4 {
public class WheelView : ComponentEventReceiverBase {

	public WheelLightsCollectionView[] lightCollectionViews;
	public GameObject triggerObject;

	/// <summary>
	/// Set only when a collection's size matches the color count; if none matches, the previous
	/// choice stays. ActivateColor and Triggered need an earlier selection.
	/// </summary>
	private WheelLightsCollectionView _activeLightCollectionView;

    public override float OnEvent(ItemEvents.Event itemEvent) {
        StartCoroutine(ExecuteDelayed(itemEvent));
        // The returned delay tells the caller how long to wait; the coroutine applies the change
        // only after that delay.
        return itemEvent.delay;
    }

	IEnumerator ExecuteDelayed(ItemEvents.Event itemEvent)
	{		
		yield return new WaitForSeconds(itemEvent.delay);

		switch (itemEvent.id) {
			case ItemEventId.SetColorCount:
				var colorCount =(int)itemEvent.options["color_count"];				

				// For example, with collections of 3, 4 and 6 lights and color_count 4, only the
				// 4-light collection stays active and becomes the target. Lights in every
				// collection are turned off.
				for (int i = 0; i < lightCollectionViews.Length; i++) {
					var lightView = lightCollectionViews[i];
					
					if(lightView.colorCount == colorCount)
					{
						lightCollectionViews[i].gameObject.SetActive(true);
						_activeLightCollectionView = lightView;
					}
					else
					{
						lightCollectionViews[i].gameObject.SetActive(false);
					}
					lightView.Reset();
				}
				triggerObject.SetActive(false);
				break;
			case ItemEventId.ActivateColor:
				var colorId = (ColorId)(int)itemEvent.options["color"];	
						
				_activeLightCollectionView.ActivateColor(colorId);
				break;
			case ItemEventId.Triggered:
				_activeLightCollectionView.Reset();				
				break;

			case ItemEventId.UpdateWheelRemainColors:
				var remainColors = (List<ColorId>)itemEvent.options["wheel_remain_colors"];	
				
				colorCount =(int)itemEvent.options["color_count"];				
				
				for (int i = 0; i < lightCollectionViews.Length; i++) {
					var lightView = lightCollectionViews[i];					
					if(lightView.colorCount == colorCount)
					{
						lightCollectionViews[i].gameObject.SetActive(true);
						_activeLightCollectionView = lightView;
					}
					else
					{
						lightCollectionViews[i].gameObject.SetActive(false);
					}
					lightView.Reset();
				}
				triggerObject.SetActive(false);

				// Selection and reset run first, so the remaining-color state is applied to a
				// freshly cleared collection.
				_activeLightCollectionView.SetRemainingColors(remainColors);
				break;


			default:
				break;
		}
	}
}
}
