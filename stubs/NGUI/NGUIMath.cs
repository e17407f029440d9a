// Stand-in for NGUI's NGUIMath (NGUI is not served by any registry here).
using System;
using UnityEngine;

// The helpers the scroll views, tables and springs use; internal: the game calls none of them.
internal static class NGUIMath
{
	// An axis-aligned box; empty until something is added.
	internal struct Box
	{
		internal bool m_Any;
		internal Vector3 m_Min;
		internal Vector3 m_Max;

		internal void Add(Vector3 point)
		{
			if (!m_Any)
			{
				m_Any = true;
				m_Min = m_Max = point;
				return;
			}
			m_Min = new Vector3(Mathf.Min(m_Min.x, point.x), Mathf.Min(m_Min.y, point.y), Mathf.Min(m_Min.z, point.z));
			m_Max = new Vector3(Mathf.Max(m_Max.x, point.x), Mathf.Max(m_Max.y, point.y), Mathf.Max(m_Max.z, point.z));
		}

		internal Vector3 size { get { return m_Max - m_Min; } }

		internal Vector3 center { get { return (m_Min + m_Max) * 0.5f; } }
	}

	// The extent of the widgets at and under root (centered on their objects, width x height), in the
	// local space of relativeTo; inactive ones only with considerInactive.
	internal static Box CalculateRelativeWidgetBounds(Transform relativeTo, Transform root, bool considerInactive)
	{
		var box = new Box();
		foreach (var widget in root.GetComponentsInChildren<UIWidget>(considerInactive))
		{
			if (!considerInactive && !widget.enabled) continue;
			var t = widget.transform;
			float hw = widget.width * 0.5f, hh = widget.height * 0.5f;
			box.Add(relativeTo.InverseTransformPoint(t.TransformPoint(new Vector3(-hw, -hh, 0f))));
			box.Add(relativeTo.InverseTransformPoint(t.TransformPoint(new Vector3(hw, hh, 0f))));
		}
		return box;
	}

	// The offset that brings the rectangle (minRect, maxRect) inside the area, or, when it is larger,
	// the area inside it.
	internal static Vector2 ConstrainRect(Vector2 minRect, Vector2 maxRect, Vector2 minArea, Vector2 maxArea)
	{
		var offset = Vector2.zero;
		float contentX = maxRect.x - minRect.x, contentY = maxRect.y - minRect.y;
		float areaX = maxArea.x - minArea.x, areaY = maxArea.y - minArea.y;
		if (contentX > areaX)
		{
			float diff = contentX - areaX;
			minArea.x -= diff;
			maxArea.x += diff;
		}
		if (contentY > areaY)
		{
			float diff = contentY - areaY;
			minArea.y -= diff;
			maxArea.y += diff;
		}
		if (minRect.x < minArea.x) offset.x += minArea.x - minRect.x;
		if (maxRect.x > maxArea.x) offset.x -= maxRect.x - maxArea.x;
		if (minRect.y < minArea.y) offset.y += minArea.y - minRect.y;
		if (maxRect.y > maxArea.y) offset.y -= maxRect.y - maxArea.y;
		return offset;
	}

	// NGUI's spring: the part of the way covered in deltaTime at that strength.
	internal static float SpringLerp(float strength, float deltaTime)
	{
		if (deltaTime > 1f) deltaTime = 1f;
		int ms = Mathf.RoundToInt(deltaTime * 1000f);
		float step = 0.001f * strength, cumulative = 0f;
		for (int i = 0; i < ms; ++i) cumulative = Mathf.Lerp(cumulative, 1f, step);
		return cumulative;
	}

	// NGUI's momentum dampening: the distance moved in deltaTime; velocity is slowed accordingly.
	internal static Vector3 SpringDampen(ref Vector3 velocity, float strength, float deltaTime)
	{
		if (deltaTime > 1f) deltaTime = 1f;
		float dampeningFactor = 1f - strength * 0.001f;
		int ms = Mathf.RoundToInt(deltaTime * 1000f);
		float totalDampening = Mathf.Pow(dampeningFactor, ms);
		Vector3 total = velocity * ((totalDampening - 1f) / (float)Math.Log(dampeningFactor));
		velocity = velocity * totalDampening;
		return total * 0.06f;
	}
}
