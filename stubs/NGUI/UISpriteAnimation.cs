// Stand-in for NGUI's UISpriteAnimation (NGUI is not served by any registry here).
using System;
using System.Collections.Generic;
using UnityEngine;

// Plays the sprites of the atlas of the UISprite on its object whose names start with namePrefix, in
// name order, framesPerSecond of them a second (each made pixel perfect), from the frame after Start;
// when not looping it stops on the last one and calls onAnimationEnd (the game's addition to NGUI).
public class UISpriteAnimation : MonoBehaviour
{
	int m_FPS = 30;
	string m_Prefix = "";
	bool m_Loop = true;

	public Action onAnimationEnd;

	[NonSerialized] UISprite m_Sprite;
	[NonSerialized] float m_Delta;
	[NonSerialized] int m_Index;
	[NonSerialized] bool m_Active = true;
	[NonSerialized] List<string> m_SpriteNames = new List<string>();

	public int framesPerSecond
	{
		get { return m_FPS; }
		set { m_FPS = value; }
	}

	public string namePrefix
	{
		get { return m_Prefix; }
		set
		{
			if (m_Prefix == value) return;
			m_Prefix = value;
			RebuildSpriteList();
		}
	}

	public bool loop
	{
		get { return m_Loop; }
		set { m_Loop = value; }
	}

	void Start()
	{
		RebuildSpriteList();
	}

	void Update()
	{
		if (!m_Active || m_SpriteNames.Count <= 1 || m_FPS <= 0 || m_Sprite == null) return;
		m_Delta += Mathf.Min(1f, Time.deltaTime);
		float rate = 1f / m_FPS;
		while (rate < m_Delta)
		{
			m_Delta -= rate;
			if (++m_Index >= m_SpriteNames.Count)
			{
				m_Index = 0;
				m_Active = m_Loop;
				if (!m_Active)
				{
					if (onAnimationEnd != null) onAnimationEnd();
					return;
				}
			}
			m_Sprite.spriteName = m_SpriteNames[m_Index];
			m_Sprite.MakePixelPerfect();
		}
	}

	// Takes the frames from the sprite's atlas again.
	public void RebuildSpriteList()
	{
		if (m_Sprite == null) m_Sprite = GetComponent<UISprite>();
		m_SpriteNames.Clear();
		if (m_Sprite == null || m_Sprite.atlas == null) return;
		foreach (var sprite in m_Sprite.atlas.m_Sprites)
			if (sprite != null && (string.IsNullOrEmpty(m_Prefix) || sprite.name.StartsWith(m_Prefix, StringComparison.Ordinal)))
				m_SpriteNames.Add(sprite.name);
		m_SpriteNames.Sort(StringComparer.Ordinal);
	}

	// Plays on from the frame it stands at.
	public void Play()
	{
		m_Active = true;
	}
}
