// Stand-in for NGUI's UIAtlas (NGUI is not served by any registry here).
using System.Collections.Generic;
using UnityEngine;

// An atlas is a prefab with this component; its file lists the sprites it holds (art is blank, only
// names and sizes), e.g. "sprites = [2]", "sprites[0].name = star", "sprites[0].width = 64".
public class UIAtlas : MonoBehaviour
{
	internal List<UISpriteData> m_Sprites = new List<UISpriteData>();
	Material m_SpriteMaterial;

	public Material spriteMaterial
	{
		get { return m_SpriteMaterial; }
		set { m_SpriteMaterial = value; }
	}

	// The sprite of that name, or null when the atlas has none.
	public UISpriteData GetSprite(string name)
	{
		if (string.IsNullOrEmpty(name)) return null;
		foreach (var sprite in m_Sprites)
			if (sprite != null && sprite.name == name) return sprite;
		return null;
	}
}
