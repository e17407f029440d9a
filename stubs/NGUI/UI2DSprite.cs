// Stand-in for NGUI's UI2DSprite (NGUI is not served by any registry here).
using UnityEngine;

// A widget showing a Unity Sprite; nothing is drawn.
public class UI2DSprite : UIWidget
{
	Sprite m_Sprite;

	public Sprite sprite2D
	{
		get { return m_Sprite; }
		set { m_Sprite = value; }
	}
}
