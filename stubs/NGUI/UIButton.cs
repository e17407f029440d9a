// Stand-in for NGUI's UIButton (NGUI is not served by any registry here).
using System.Collections.Generic;
using UnityEngine;

// A button. The host delivers a tap as NGUI's UICamera does: the messages OnPress(true),
// OnPress(false), then OnClick, to the tapped object. An enabled button then makes its onClick calls.
public class UIButton : UIButtonColor
{
	public List<EventDelegate> onClick = new List<EventDelegate>();

	// Enabled and, when the object has a collider, with the collider enabled (as in NGUI, which only
	// clicks what its raycast hits; objects without a collider are clickable here, as nothing is
	// hit-tested). Setting it switches the collider (or, without one, the component) and shows the
	// Normal or Disabled state.
	public bool isEnabled
	{
		get
		{
			if (!enabled) return false;
			var collider = GetComponent<Collider>();
			return collider == null || collider.enabled;
		}
		set
		{
			if (isEnabled == value) return;
			var collider = GetComponent<Collider>();
			if (collider != null) collider.enabled = value;
			else enabled = value;
			SetState(value ? State.Normal : State.Disabled, false);
		}
	}

	protected virtual void OnPress(bool isPressed)
	{
		if (isEnabled) SetState(isPressed ? State.Pressed : State.Normal, false);
	}

	protected virtual void OnClick()
	{
		if (isEnabled) EventDelegate.Execute(onClick);
	}
}
