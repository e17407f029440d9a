namespace Alsanor.Hex4
{
	// The board keeps one layer per value, at (int)value, bottom to top: explosions hit the items
	// at an index from the last layer to the first. Levels name the layers by their lower-case names.
	public enum LayerId
	{
		None,
		Fields,
		Items,
		Covers,
		Tutorial
	}
}
