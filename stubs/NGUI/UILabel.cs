// Stand-in for NGUI's UILabel (NGUI is not served by any registry here).

// A label keeps its text; no font is loaded and nothing is drawn.
public class UILabel : UIWidget
{
	string m_Text = "";

	// null is kept as "", as NGUI does.
	public string text
	{
		get { return m_Text; }
		set { m_Text = value ?? ""; }
	}

	// The game's addition to NGUI: takes the font of the current language. Fonts are not drawn here,
	// so there is nothing to change.
	public void CheckFont()
	{
	}
}
