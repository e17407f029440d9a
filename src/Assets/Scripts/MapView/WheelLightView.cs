/*
 * Tags a wheel light object with the color that WheelLightsCollectionView matches on.
 */
using UnityEngine;

namespace Alsanor.Hex4 {
public class WheelLightView : MonoBehaviour {
	public ColorId color;
}
}
