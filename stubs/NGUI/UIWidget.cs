// Stand-in for NGUI's UIWidget (NGUI is not served by any registry here).
using UnityEngine;

// A widget keeps its color, depth and size; nothing is drawn. Its pivot is taken to be the center
// (NGUI's default) wherever its extent is measured (UIScrollView, UITable).
public class UIWidget : UIRect
{
	public enum AspectRatioSource
	{
		Free,
		BasedOnWidth,
		BasedOnHeight,
	}

	// NGUI's smallest width and height.
	const int MinSize = 2;

	// Free: width and height are set freely (and the ratio follows them); BasedOnWidth: the height
	// follows the width by the ratio; BasedOnHeight: the width follows the height.
	public AspectRatioSource keepAspectRatio = AspectRatioSource.Free;

	Color m_Color = Color.white;
	int m_Width = 100;
	int m_Height = 100;
	int m_Depth;
	float m_AspectRatio = 1f;

	public Color color
	{
		get { return m_Color; }
		set { m_Color = value; }
	}

	public override float alpha
	{
		get { return m_Color.a; }
		set { m_Color.a = value; }
	}

	public int depth
	{
		get { return m_Depth; }
		set { m_Depth = value; }
	}

	// As in NGUI, the width cannot be set while it follows the height.
	public int width
	{
		get { return m_Width; }
		set
		{
			if (value < MinSize) value = MinSize;
			if (m_Width != value && keepAspectRatio != AspectRatioSource.BasedOnHeight) SetDimensions(value, m_Height);
		}
	}

	// As in NGUI, the height cannot be set while it follows the width.
	public int height
	{
		get { return m_Height; }
		set
		{
			if (value < MinSize) value = MinSize;
			if (m_Height != value && keepAspectRatio != AspectRatioSource.BasedOnWidth) SetDimensions(m_Width, value);
		}
	}

	public void SetDimensions(int w, int h)
	{
		if (m_Width == w && m_Height == h) return;
		m_Width = w;
		m_Height = h;
		if (keepAspectRatio == AspectRatioSource.BasedOnWidth) m_Height = Mathf.RoundToInt(m_Width / m_AspectRatio);
		else if (keepAspectRatio == AspectRatioSource.BasedOnHeight) m_Width = Mathf.RoundToInt(m_Height * m_AspectRatio);
		else if (m_Height > 0) m_AspectRatio = m_Width / (float)m_Height;
	}
}
