// Stand-in for NGUI's UISpriteData (NGUI is not served by any registry here).
using System;

// One sprite of an atlas: its name and size in pixels.
[Serializable]
public class UISpriteData
{
	public string name = "Sprite";
	public int width;
	public int height;
	public int paddingLeft;
	public int paddingRight;
	public int paddingTop;
	public int paddingBottom;
}
