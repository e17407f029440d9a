// Stand-in for NGUI's UIInput (NGUI is not served by any registry here).
using UnityEngine;

// A text field. Nothing is typed here (the host has no keyboard): its value is what the code or the
// prefab file sets. Its label shows the value, or the default text while the value is empty, as in
// NGUI; the default text is first the label's own text.
public class UIInput : MonoBehaviour
{
	public UILabel label;

	string m_Value = "";
	[System.NonSerialized] string m_DefaultText;
	[System.NonSerialized] bool m_Init;

	public string value
	{
		get { return m_Value; }
		set
		{
			Init();
			m_Value = value ?? "";
			UpdateLabel();
		}
	}

	public string defaultText
	{
		get
		{
			Init();
			return m_DefaultText;
		}
		set
		{
			Init();
			m_DefaultText = value;
			UpdateLabel();
		}
	}

	void Init()
	{
		if (m_Init) return;
		m_Init = true;
		m_DefaultText = label != null ? label.text : "";
	}

	void UpdateLabel()
	{
		if (label != null) label.text = string.IsNullOrEmpty(m_Value) ? m_DefaultText : m_Value;
	}
}
