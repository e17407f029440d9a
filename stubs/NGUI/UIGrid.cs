// Stand-in for NGUI's UIGrid (NGUI is not served by any registry here).
using System.Collections.Generic;
using UnityEngine;

// Lays its children out in cells of cellWidth x cellHeight from its origin (NGUI's top left pivot):
// along x (Horizontal: rightwards, maxPerLine to a row, then the next row below) or along y
// (Vertical: downwards, maxPerLine to a column); maxPerLine 0 makes one line. The children are taken
// in their order (by name with Alphabetic sorting), inactive ones too unless hideInactive, as in
// NGUI 3. A prefab file sets these fields. It lays out at Start and in the frame after
// repositionNow is set, and at once with Reposition; then it disables itself, as NGUI does.
public class UIGrid : MonoBehaviour
{
	public enum Arrangement
	{
		Horizontal = 0,
		Vertical = 1,
	}

	public enum Sorting
	{
		None = 0,
		Alphabetic = 1,
	}

	public Arrangement arrangement = Arrangement.Horizontal;
	public Sorting sorting = Sorting.None;
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool hideInactive;

	public bool repositionNow
	{
		set
		{
			if (value) enabled = true;
		}
	}

	// The children to lay out, in layout order.
	public List<Transform> GetChildList()
	{
		var list = new List<Transform>();
		foreach (Transform child in transform)
			if (!hideInactive || child.gameObject.activeSelf) list.Add(child);
		if (sorting == Sorting.Alphabetic) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		return list;
	}

	// Makes trans a child and lays the children out.
	public void AddChild(Transform trans)
	{
		if (trans == null) return;
		trans.parent = transform;
		ResetPosition(GetChildList());
	}

	public void Reposition()
	{
		ResetPosition(GetChildList());
	}

	void Start()
	{
		Reposition();
		enabled = false;
	}

	void Update()
	{
		Reposition();
		enabled = false;
	}

	void ResetPosition(List<Transform> list)
	{
		int x = 0, y = 0;
		foreach (var t in list)
		{
			float depth = t.localPosition.z;
			t.localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * x, -cellHeight * y, depth)
				: new Vector3(cellWidth * y, -cellHeight * x, depth);
			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				++y;
			}
		}
	}
}
