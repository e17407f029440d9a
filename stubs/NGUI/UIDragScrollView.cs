// Stand-in for NGUI's UIDragScrollView (NGUI is not served by any registry here).
using UnityEngine;

// On an item of a scroll view: pressing and dragging it (NGUI's OnPress and OnDrag(Vector2 delta)
// messages) drags the scroll view, by default the one above it.
public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;

	UIScrollView target
	{
		get
		{
			if (scrollView == null) scrollView = GetComponentInParent<UIScrollView>();
			return scrollView;
		}
	}

	void OnPress(bool pressed)
	{
		if (enabled && target != null) target.Press(pressed);
	}

	void OnDrag(Vector2 delta)
	{
		if (enabled && target != null) target.Drag(delta);
	}
}
