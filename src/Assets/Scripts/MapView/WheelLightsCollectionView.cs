/*
 * Shows and hides a fixed set of colored wheel lights. The number of lights serves as the color
 * count that WheelView uses to pick the matching collection.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Alsanor.Hex4 {
	public class WheelLightsCollectionView : MonoBehaviour {
		public WheelLightView[] lights;

		public int colorCount {
			get{
				return lights.Length;
			}
		}

		public void Reset()
		{
			foreach (var light in lights) {
				light.gameObject.SetActive(false);
			}
		}

		public void ActivateColor(ColorId colorId)
		{
			// Turns on only the lights of this color and leaves the others as they are, so
			// repeated calls add up.
			foreach (var light in lights) {
				if(light.color == colorId)
				{
					light.gameObject.SetActive(true);
				}
			}
		}

		public void SetRemainingColors( List<ColorId> remainColors)
		{
			// Works as the inverse of the list: lights whose color is still remaining are hidden,
			// and every other light is shown.
			foreach (var light in lights) {
				if(remainColors.Contains(light.color))
				{
					light.gameObject.SetActive(false);
				}
				else
				{
					light.gameObject.SetActive(true);
				}
			}
		}
	}
}
