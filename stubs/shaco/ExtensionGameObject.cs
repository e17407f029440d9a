// Stand-in for shaco's GameObject extensions (the shaco framework is not served by any registry here).
using UnityEngine;

namespace shaco
{
	public static class ExtensionGameObject
	{
		// Sets the layer of the object and of all its descendants.
		public static void SetLayerRecursively(this GameObject target, int layer)
		{
			target.layer = layer;
			var transform = target.transform;
			for (int i = 0; i < transform.childCount; i++) transform.GetChild(i).gameObject.SetLayerRecursively(layer);
		}

		// Puts the object under parent, keeping its local position, rotation and scale.
		public static void AttachGameObjectAsChild(this GameObject target, GameObject parent)
		{
			target.transform.SetParent(parent.transform, false);
		}
	}
}
