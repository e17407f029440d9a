// Stand-in for NGUI's UISprite (NGUI is not served by any registry here).
using UnityEngine;

// A sprite of an atlas by name; nothing is drawn.
public class UISprite : UIWidget
{
	UIAtlas m_Atlas;
	string m_SpriteName = "";
	float m_FillAmount = 1f;

	public UIAtlas atlas
	{
		get { return m_Atlas; }
		set { m_Atlas = value; }
	}

	// null is kept as "", as NGUI does.
	public string spriteName
	{
		get { return m_SpriteName; }
		set { m_SpriteName = value ?? ""; }
	}

	// How much of a filled sprite shows, 0 to 1.
	public float fillAmount
	{
		get { return m_FillAmount; }
		set { m_FillAmount = Mathf.Clamp01(value); }
	}

	// The atlas's material.
	public Material material
	{
		get { return m_Atlas != null ? m_Atlas.spriteMaterial : null; }
	}

	// The size of the sprite in its atlas (with its padding, made even), as NGUI does; nothing when the
	// atlas has no such sprite.
	public void MakePixelPerfect()
	{
		var sprite = m_Atlas != null ? m_Atlas.GetSprite(m_SpriteName) : null;
		if (sprite == null) return;
		int w = sprite.width + sprite.paddingLeft + sprite.paddingRight;
		int h = sprite.height + sprite.paddingTop + sprite.paddingBottom;
		if ((w & 1) == 1) ++w;
		if ((h & 1) == 1) ++h;
		width = w;
		height = h;
	}
}
