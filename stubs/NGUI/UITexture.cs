// Stand-in for NGUI's UITexture (NGUI is not served by any registry here).
using UnityEngine;

// A widget showing a texture; nothing is drawn.
public class UITexture : UIWidget
{
	Texture m_Texture;

	public Texture mainTexture
	{
		get { return m_Texture; }
		set { m_Texture = value; }
	}

	// The texture's size (made even), as NGUI does; nothing without a texture.
	public void MakePixelPerfect()
	{
		if (m_Texture == null) return;
		int w = m_Texture.width, h = m_Texture.height;
		if ((w & 1) == 1) ++w;
		if ((h & 1) == 1) ++h;
		width = w;
		height = h;
	}
}
