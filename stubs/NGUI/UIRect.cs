// Stand-in for NGUI's UIRect (NGUI is not served by any registry here).
using UnityEngine;

// What widgets and panels share: an alpha (TweenAlpha fades either) and the cached transform.
public abstract class UIRect : MonoBehaviour
{
	public abstract float alpha { get; set; }

	public Transform cachedTransform { get { return transform; } }

	public GameObject cachedGameObject { get { return gameObject; } }
}
