/*
 * Builds a name-to-sprite lookup from the SpriteRenderers under registered containers, including
 * inactive ones. Containers registered before the registry's Start are queued in a static list and
 * merged in Start, together with this object's own renderers; containers registered later are
 * added directly. When several sprites share a name, the first one seen wins.
 */
using System.Collections.Generic;
using UnityEngine;
namespace Alsanor.Hex4 {
public class SpriteRegistry : MonoBehaviour {
	private static SpriteRegistry _spriteRegistry; 

	private static List<GameObject> _spriteContainers = new List<GameObject>();
	private IDictionary<string,Sprite> _nameSpriteMap;

	#region Interface

	public static void AddSpriteContainer(SpriteContainer spriteContainer){
		if(_spriteRegistry == null){
			_spriteContainers.Add(spriteContainer.gameObject);
		} else {
			_spriteRegistry.AddSprites(spriteContainer.gameObject);
		}
	}

	#endregion

	#region MonoBehaviour
	
	#region Prime

	void Awake(){
		if(_spriteRegistry != null){
			Destroy(gameObject);
		}

		_nameSpriteMap = new Dictionary<string, Sprite>();
	}

	#endregion

	void Start () {

		AddSprites(gameObject);

		foreach(GameObject spriteContainer in _spriteContainers){
			AddSprites(spriteContainer);
		}
		_spriteContainers.Clear();
		// Set only after the queue is drained, so containers registered before this point still go
		// to the queue.
		_spriteRegistry = this;
	}

	#endregion

	#region Private
	
	void AddSprites(GameObject spriteContainer){
		SpriteRenderer[] spriteRendereres = spriteContainer.GetComponentsInChildren<SpriteRenderer>(true);

		foreach(SpriteRenderer spriteRendererer in spriteRendereres){
			Sprite sprite = spriteRendererer.sprite;
			if(sprite != null){
				if(!_nameSpriteMap.ContainsKey(sprite.name)){
					_nameSpriteMap.Add(sprite.name, sprite);
				}
			}
		}
	}

	#endregion

	public Sprite GetSprite(string spriteId){
		Sprite sprite = null;
		bool ok = _nameSpriteMap.TryGetValue(spriteId, out sprite);

		// A missing name is reported through the assertion, and null is returned.
		Log.Assert(ok, "missing sprite in registry " + spriteId); 

		return sprite;
	}
	
}
}
