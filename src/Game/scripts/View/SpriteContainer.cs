using UnityEngine;
namespace Alsanor.Hex4 {
// Sprites (on its SpriteRenderer children) for the SpriteRegistry: it hands itself to the registry when it wakes.
public class SpriteContainer : MonoBehaviour {
	void Awake(){
		SpriteRegistry.AddSpriteContainer(this);
	}
}
}
