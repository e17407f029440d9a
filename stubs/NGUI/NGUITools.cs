// Stand-in for NGUI's NGUITools (NGUI is not served by any registry here).
using UnityEngine;

// With the game's additions to it: IsLoading, LoadNGUITexture, UpdateWidgetColliderFromChild.
public static class NGUITools
{
	// The game's flag: set while a level is being loaded.
	public static bool IsLoading { get; set; }

	// A copy of prefab (named as the prefab) as a child of parent, at its origin, unrotated, unscaled,
	// on parent's layer.
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		var go = Object.Instantiate(prefab) as GameObject;
		if (go == null) return null;
		go.name = prefab.name;
		if (parent != null)
		{
			var t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	// As NGUI's: activating an object whose children are all inactive activates them too (and so
	// on down, NGUI's compatibility with Unity 3.5).
	public static void SetActive(GameObject go, bool state)
	{
		if (go == null) return;
		if (state) Activate(go.transform);
		else go.SetActive(false);
	}

	static void Activate(Transform t)
	{
		t.gameObject.SetActive(true);
		for (int i = 0; i < t.childCount; ++i)
			if (t.GetChild(i).gameObject.activeSelf) return;
		for (int i = 0; i < t.childCount; ++i) Activate(t.GetChild(i));
	}

	// Destroys at the end of the frame; a GameObject is taken from its parent at once (so a grid no
	// longer counts it).
	public static void Destroy(Object obj)
	{
		if (obj == null) return;
		var go = obj as GameObject;
		if (go != null) go.transform.parent = null;
		Object.Destroy(obj);
	}

	// As NGUI's outside the editor: the same as Destroy.
	public static void DestroyImmediate(Object obj)
	{
		if (obj == null) return;
		Object.Destroy(obj);
	}

	// Takes every child from t at once and destroys it at the end of the frame.
	public static void DestroyChildren(this Transform t)
	{
		while (t.childCount != 0)
		{
			var child = t.GetChild(0);
			child.parent = null;
			Object.Destroy(child.gameObject);
		}
	}

	// Tells the widgets under go that their parent changed, to be drawn again: nothing is drawn here.
	public static void MarkParentAsChanged(GameObject go)
	{
	}

	// Fits go's collider around its children's widgets: colliders have no size here (nothing is
	// hit-tested), so there is nothing to fit.
	public static void UpdateWidgetColliderFromChild(GameObject go, bool considerInactive)
	{
	}

	// The game's helper: shows the texture at that Resources path (null when there is none).
	public static void LoadNGUITexture(string path, UITexture texture)
	{
		if (texture == null) return;
		texture.mainTexture = Resources.Load<Texture>(path);
	}
}
