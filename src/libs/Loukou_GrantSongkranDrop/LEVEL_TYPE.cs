namespace Alsanor.Hex4
{
	// What a level point on the world map is.
	public enum LEVEL_TYPE
	{
		/// <summary>
		/// NORMAL is 0, so a LEVEL_TYPE that is never set reads as NORMAL.
		/// </summary>
		NORMAL,
		LOCK,
	}
}
