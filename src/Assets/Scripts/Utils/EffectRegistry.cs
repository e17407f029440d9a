using UnityEngine;

namespace Alsanor.Hex4 {
	// The scene's object (tagged "AnimationRegistry") that holds the effect animations (RegistryView).
	public class EffectRegistry : MonoBehaviour {
	}
}
