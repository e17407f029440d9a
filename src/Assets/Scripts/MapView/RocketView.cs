/*
 * On arrival, hides the rocket mesh and, when an explosion prefab is set, spawns it as a child
 * centred on this object.
 */
using UnityEngine;

namespace Alsanor.Hex4{
public class RocketView : MonoBehaviour {

	public MeshRenderer rocketMesh;
	public GameObject explosionEffectPrefab;

    public void OnTargetReached()
    {
        rocketMesh.enabled = false;
		if(explosionEffectPrefab != null)
		{
			var effect = (GameObject)Instantiate(explosionEffectPrefab);
			effect.transform.parent =gameObject.transform;
			effect.transform.localPosition = Vector3.zero;
		}
    }
}
}
