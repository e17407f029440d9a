namespace Alsanor.Hex4
{
	// Colors gives each value its level code in this order ("0" for Color0 ...), and level and mission
	// data cast numbers to it: Color0..Color5 are 0..5. No two members share a number, or the codes shift.
	public enum ColorId
	{
		Color0,
		Color1,
		Color2,
		Color3,
		Color4,
		Color5,
		None,
		Random,
		COLOR_COUNT,
		YELLOW
	}
}
