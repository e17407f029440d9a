using System;
using UnityEngine;
using UnityEngine.UI;

namespace Alsanor.Hex4 {
	/// <summary>
	/// Editor brush.
	/// </summary>
	[RequireComponent(typeof(Image))]
	public class EditorBrush : MonoBehaviour {

		public event Action<int> onClick;
		
		public int index;
		
		// it is necessary to use a static reference on the sprite registry here.
		// DI does not work on instantiated game objects
		private static SpriteRegistry _spriteRegistry;
		protected static SpriteRegistry spriteRegistry {
			get {
				if (_spriteRegistry == null) {
					// use static lookup for spriteRegistry
					GameObject[] registries = GameObject.FindGameObjectsWithTag("SpriteRegistry");
					// The lookup is retried on every access until exactly one object tagged
					// SpriteRegistry exists; until then the getter returns null.
					if (Log.Assert(registries.Length == 1, "Could not find SpriteRegistry", string.Empty)) {
						_spriteRegistry = registries[0].GetComponent<SpriteRegistry>();
					}
				}
				return _spriteRegistry;
			}
		}
		
		private Image _image;
		public string spriteId {
			set {
				// The Image is cached on first use; RequireComponent ensures it exists.
				if (_image == null) {
					_image = GetComponent<Image>();
				}
				_image.sprite = spriteRegistry.GetSprite(value);
			}
		}
		
		public void OnClick () {
			// onClick has no default handler, so it is null when nothing has subscribed.
			if (onClick != null) {
				onClick(index);
			}
		}
	}
}
