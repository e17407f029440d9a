// Stand-in for NGUI's UIToggle (NGUI is not served by any registry here).
using System.Collections.Generic;
using UnityEngine;

// A checkbox or tab. A click (the OnClick message) flips its value, unless its collider is disabled;
// each change of value makes the onChange calls. As in NGUI, the value set before Start is the
// starting one, and Start makes it current with the onChange calls.
public class UIToggle : MonoBehaviour
{
	public bool startsActive;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[System.NonSerialized] bool m_IsActive;
	[System.NonSerialized] bool m_Started;

	public bool value
	{
		get { return m_Started ? m_IsActive : startsActive; }
		set
		{
			if (!m_Started) startsActive = value;
			else Set(value);
		}
	}

	void Start()
	{
		if (m_Started) return;
		m_IsActive = !startsActive;
		m_Started = true;
		Set(startsActive);
	}

	void OnClick()
	{
		var collider = GetComponent<Collider>();
		if (enabled && (collider == null || collider.enabled)) value = !value;
	}

	void Set(bool state)
	{
		if (m_IsActive == state) return;
		m_IsActive = state;
		EventDelegate.Execute(onChange);
	}
}
