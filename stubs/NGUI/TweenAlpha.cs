// Stand-in for NGUI's TweenAlpha (NGUI is not served by any registry here).
using UnityEngine;

// Tweens the alpha of the widget or panel on its object (else the first one below it).
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	[System.NonSerialized] UIRect m_Rect;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		if (m_Rect == null) m_Rect = GetComponent<UIRect>() ?? GetComponentInChildren<UIRect>(true);
		if (m_Rect != null) m_Rect.alpha = Mathf.Lerp(from, to, factor);
	}
}
