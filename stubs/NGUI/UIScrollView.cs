// Stand-in for NGUI's UIScrollView (NGUI is not served by any registry here).
using UnityEngine;

// A scroll view: its object carries the UIPanel whose clip region is the view, and its children are
// the content. Scrolling moves the object and shifts the panel's clip offset the other way, so the
// view stays put and the content moves in it, as in NGUI. The content's extent is that of the widgets
// under it (centered on their objects). Drags come from UIDragScrollView (the OnPress and
// OnDrag(Vector2 delta) messages of NGUI's input); Scroll is the mouse wheel, with NGUI's momentum.
// There are no scroll bars.
public class UIScrollView : MonoBehaviour
{
	public enum Movement
	{
		Horizontal = 0,
		Vertical = 1,
		Unrestricted = 2,
	}

	public delegate void OnDragNotification();

	// NGUI's defaults: the wheel's share, the momentum's dampening, the spring back into the bounds.
	const float ScrollWheelFactor = 0.25f;
	const float DampenStrength = 9f;
	const float RestrictStrength = 8f;

	public Movement movement = Movement.Horizontal;

	// Called when a drag of the content ends.
	public OnDragNotification onDragFinished;

	// False: the content's extent is measured again when next needed.
	protected bool mCalculatedBounds;

	[System.NonSerialized] UIPanel m_Panel;
	[System.NonSerialized] NGUIMath.Box m_Bounds;
	[System.NonSerialized] bool m_Pressed;
	[System.NonSerialized] bool m_DragStarted;
	[System.NonSerialized] bool m_ShouldMove;
	[System.NonSerialized] float m_Scroll;
	[System.NonSerialized] Vector3 m_Momentum;

	public UIPanel panel
	{
		get
		{
			if (m_Panel == null) m_Panel = GetComponent<UIPanel>();
			return m_Panel;
		}
	}

	public bool canMoveHorizontally
	{
		get { return movement == Movement.Horizontal || movement == Movement.Unrestricted; }
	}

	public bool canMoveVertically
	{
		get { return movement == Movement.Vertical || movement == Movement.Unrestricted; }
	}

	// The content's extent in this object's local space.
	NGUIMath.Box bounds
	{
		get
		{
			if (!mCalculatedBounds)
			{
				mCalculatedBounds = true;
				m_Bounds = NGUIMath.CalculateRelativeWidgetBounds(transform, transform, false);
			}
			return m_Bounds;
		}
	}

	// Puts the content's top left corner at the view's top left (along the directions it moves).
	public void ResetPosition()
	{
		if (!gameObject.activeInHierarchy) return;
		mCalculatedBounds = false;
		var p = panel;
		var b = bounds;
		if (p == null || !b.m_Any || b.m_Min.x == b.m_Max.x || b.m_Min.y == b.m_Max.y) return;
		DisableSpring();
		Vector2 center = p.m_ClipCenter + p.m_ClipOffset;
		float left = b.m_Min.x + p.m_ClipSize.x * 0.5f, top = b.m_Max.y - p.m_ClipSize.y * 0.5f;
		Vector3 position = transform.localPosition;
		if (canMoveHorizontally)
		{
			position.x += center.x - left;
			center.x = left;
		}
		if (canMoveVertically)
		{
			position.y += center.y - top;
			center.y = top;
		}
		transform.localPosition = position;
		p.clipOffset = center - p.m_ClipCenter;
	}

	// Moves the content by relative (local units), the view staying put.
	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		var p = panel;
		if (p != null) p.clipOffset -= (Vector2)relative;
	}

	void MoveAbsolute(Vector3 absolute)
	{
		MoveRelative(transform.InverseTransformPoint(absolute) - transform.InverseTransformPoint(Vector3.zero));
	}

	// Brings the content back into the view when it lies (partly) outside it: at once, or springing
	// back over the frames. True when it had to move.
	public bool RestrictWithinBounds(bool instant)
	{
		return RestrictWithinBounds(instant, true, true);
	}

	bool RestrictWithinBounds(bool instant, bool horizontal, bool vertical)
	{
		var p = panel;
		var b = bounds;
		if (p == null || !b.m_Any) return false;
		Vector2 constraint = NGUIMath.ConstrainRect(b.m_Min, b.m_Max, p.ClipMin, p.ClipMax);
		if (!horizontal) constraint.x = 0f;
		if (!vertical) constraint.y = 0f;
		if (constraint.sqrMagnitude <= 0.1f) return false;
		if (!instant)
		{
			Vector3 position = transform.localPosition + (Vector3)constraint;
			position.x = Mathf.Round(position.x);
			position.y = Mathf.Round(position.y);
			SpringPanel.Begin(gameObject, position, RestrictStrength);
		}
		else
		{
			MoveRelative(constraint);
			m_Momentum = Vector3.zero;
			m_Scroll = 0f;
		}
		return true;
	}

	// A turn of the mouse wheel: the content glides over the next frames.
	public void Scroll(float delta)
	{
		if (!enabled || !gameObject.activeInHierarchy) return;
		DisableSpring();
		m_ShouldMove = true;
		if (Mathf.Sign(m_Scroll) != Mathf.Sign(delta)) m_Scroll *= 0.5f;
		m_Scroll += delta * ScrollWheelFactor;
	}

	// There are no scroll bars here; the content's extent is measured again.
	public void UpdateScrollbars()
	{
		UpdateScrollbars(true);
	}

	public void UpdateScrollbars(bool recalculateBounds)
	{
		if (recalculateBounds) mCalculatedBounds = false;
	}

	void DisableSpring()
	{
		var spring = GetComponent<SpringPanel>();
		if (spring != null) spring.enabled = false;
	}

	// The content pressed (true) or let go (false) by a finger on a UIDragScrollView.
	internal void Press(bool pressed)
	{
		if (pressed)
		{
			m_Pressed = true;
			m_DragStarted = false;
			m_Momentum = Vector3.zero;
			m_Scroll = 0f;
			mCalculatedBounds = false;
			DisableSpring();
			return;
		}
		m_Pressed = false;
		RestrictWithinBounds(false, canMoveHorizontally, canMoveVertically);
		if (m_DragStarted && onDragFinished != null) onDragFinished();
		m_DragStarted = false;
	}

	// The pressed finger moved by delta screen pixels: the content follows along the directions it moves.
	internal void Drag(Vector2 delta)
	{
		if (!m_Pressed || !enabled || !gameObject.activeInHierarchy) return;
		m_DragStarted = true;
		if (!canMoveHorizontally) delta.x = 0f;
		if (!canMoveVertically) delta.y = 0f;
		var camera = UICamera.mainCamera;
		if (camera != null) MoveAbsolute(camera.ScreenToWorldPoint(delta) - camera.ScreenToWorldPoint(Vector3.zero));
		else MoveRelative(delta);
	}

	// NGUI's momentum: the wheel's turns push the content, which slows down and springs back into the view.
	void LateUpdate()
	{
		if (!m_ShouldMove || m_Pressed) return;
		if (m_Momentum.magnitude > 0.0001f || Mathf.Abs(m_Scroll) > 0.0001f)
		{
			float push = m_Scroll * 0.05f;
			if (movement == Movement.Horizontal) m_Momentum -= transform.rotation * new Vector3(push, 0f, 0f);
			else if (movement == Movement.Vertical) m_Momentum -= transform.rotation * new Vector3(0f, push, 0f);
			else m_Momentum -= transform.rotation * new Vector3(push, push, 0f);
			m_Scroll = Mathf.Lerp(m_Scroll, 0f, NGUIMath.SpringLerp(20f, Time.deltaTime));
			MoveAbsolute(NGUIMath.SpringDampen(ref m_Momentum, DampenStrength, Time.deltaTime));
			RestrictWithinBounds(false, canMoveHorizontally, canMoveVertically);
		}
		else
		{
			m_Scroll = 0f;
			m_Momentum = Vector3.zero;
			var spring = GetComponent<SpringPanel>();
			if (spring == null || !spring.enabled) m_ShouldMove = false;
		}
	}
}
