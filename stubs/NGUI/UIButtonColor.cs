// Stand-in for NGUI's UIButtonColor (NGUI is not served by any registry here).
using UnityEngine;

// Gives the widget on a button's object the color of the button's state, at once
// (NGUI fades to it over 0.2 s; nothing is drawn here): the widget's own color when Normal.
public class UIButtonColor : MonoBehaviour
{
	public enum State
	{
		Normal = 0,
		Pressed = 2,
		Disabled = 3,
	}

	// NGUI's default colors of the states.
	static readonly Color PressedColor = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
	static readonly Color DisabledColor = Color.grey;

	[System.NonSerialized] bool m_HasDefaultColor;
	[System.NonSerialized] Color m_DefaultColor;

	// immediate: NGUI's "no fade"; the color is always set at once here.
	public void SetState(State state, bool immediate)
	{
		var widget = GetComponent<UIWidget>();
		if (widget != null && !m_HasDefaultColor)
		{
			m_HasDefaultColor = true;
			m_DefaultColor = widget.color;
		}
		if (widget == null) return;
		switch (state)
		{
			case State.Pressed: widget.color = PressedColor; break;
			case State.Disabled: widget.color = DisabledColor; break;
			default: widget.color = m_DefaultColor; break;
		}
	}
}
