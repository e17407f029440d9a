// Stand-in for NGUI's UITable (NGUI is not served by any registry here).
using System.Collections.Generic;
using UnityEngine;

// Lays its active children out by their size (the extent of the widgets on and under each), as NGUI
// does with its defaults (top left cell alignment, going down): left to right, columns to a row (0:
// all in one row), rows below each other, padding around each. Children in their order. A prefab file
// sets columns and padding. It lays out at Start and with Reposition, then disables itself.
public class UITable : MonoBehaviour
{
	public int columns;
	public Vector2 padding = Vector2.zero;

	void Start()
	{
		Reposition();
		enabled = false;
	}

	public void Reposition()
	{
		var children = new List<Transform>();
		foreach (Transform child in transform)
			if (child.gameObject.activeSelf) children.Add(child);
		int rowCount = columns > 0 ? children.Count / columns + 1 : 1;
		int perRow = columns > 0 ? columns : children.Count;
		var cells = new NGUIMath.Box[children.Count];
		var columnWidths = new float[perRow];
		var rowHeights = new float[rowCount];
		for (int i = 0; i < children.Count; i++)
		{
			var t = children[i];
			var box = NGUIMath.CalculateRelativeWidgetBounds(t, t, false);
			Vector3 scale = t.localScale;
			box.m_Min = new Vector3(box.m_Min.x * scale.x, box.m_Min.y * scale.y, box.m_Min.z * scale.z);
			box.m_Max = new Vector3(box.m_Max.x * scale.x, box.m_Max.y * scale.y, box.m_Max.z * scale.z);
			cells[i] = box;
			int column = columns > 0 ? i % columns : i, row = columns > 0 ? i / columns : 0;
			columnWidths[column] = Mathf.Max(columnWidths[column], box.size.x);
			rowHeights[row] = Mathf.Max(rowHeights[row], box.size.y);
		}
		float xOffset = 0f, yOffset = 0f;
		for (int i = 0; i < children.Count; i++)
		{
			var t = children[i];
			var box = cells[i];
			int column = columns > 0 ? i % columns : i, row = columns > 0 ? i / columns : 0;
			Vector3 position = t.localPosition;
			position.x = xOffset + box.size.x * 0.5f - box.center.x + padding.x;
			position.y = -yOffset - box.size.y * 0.5f - box.center.y - padding.y;
			t.localPosition = position;
			xOffset += columnWidths[column] + padding.x * 2f;
			if (columns > 0 && column == columns - 1)
			{
				xOffset = 0f;
				yOffset += rowHeights[row] + padding.y * 2f;
			}
		}
	}
}
