// Stand-in for NGUI's UIPanel (NGUI is not served by any registry here).
using UnityEngine;

// A panel keeps its alpha, depth and sorting order, and its clip region: the view of a scroll view,
// in the panel's local space, centered at clipCenter + clipOffset, clipSize big (NGUI's baseClipRegion
// and clipOffset; a prefab file sets "clipCenter = x y", "clipSize = w h"; NGUI's default size is
// 300 x 200). Every panel is taken to clip; nothing is drawn.
public class UIPanel : UIRect
{
	float m_Alpha = 1f;
	int m_Depth;
	int m_SortingOrder;
	internal Vector2 m_ClipCenter;
	internal Vector2 m_ClipSize = new Vector2(300f, 200f);
	internal Vector2 m_ClipOffset;

	public override float alpha
	{
		get { return m_Alpha; }
		set { m_Alpha = Mathf.Clamp01(value); }
	}

	public int depth
	{
		get { return m_Depth; }
		set { m_Depth = value; }
	}

	public int sortingOrder
	{
		get { return m_SortingOrder; }
		set { m_SortingOrder = value; }
	}

	public Vector2 clipOffset
	{
		get { return m_ClipOffset; }
		set { m_ClipOffset = value; }
	}

	public float width { get { return m_ClipSize.x; } }

	public float height { get { return m_ClipSize.y; } }

	// Sets the clip region as NGUI does: centered at (x, y) rounded, the size rounded down to even
	// numbers and at least 2.
	public void SetRect(float x, float y, float width, float height)
	{
		int w = (Mathf.FloorToInt(width + 0.5f) >> 1) << 1;
		int h = (Mathf.FloorToInt(height + 0.5f) >> 1) << 1;
		if (w < 2) w = 2;
		if (h < 2) h = 2;
		m_ClipCenter = new Vector2(Mathf.Floor(x + 0.5f), Mathf.Floor(y + 0.5f));
		m_ClipSize = new Vector2(w, h);
	}

	// The corners of the clip region in world space: bottom left, top left, top right, bottom right.
	public Vector3[] worldCorners
	{
		get
		{
			Vector2 min = ClipMin, max = ClipMax;
			var t = transform;
			return new[]
			{
				t.TransformPoint(new Vector3(min.x, min.y, 0f)),
				t.TransformPoint(new Vector3(min.x, max.y, 0f)),
				t.TransformPoint(new Vector3(max.x, max.y, 0f)),
				t.TransformPoint(new Vector3(max.x, min.y, 0f)),
			};
		}
	}

	internal Vector2 ClipMin { get { return m_ClipCenter + m_ClipOffset - m_ClipSize * 0.5f; } }

	internal Vector2 ClipMax { get { return m_ClipCenter + m_ClipOffset + m_ClipSize * 0.5f; } }
}
