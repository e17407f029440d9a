namespace Alsanor.Hex4
{
	// The music streams; the Chrismas_ ones replace WorldMap and Game while an event changes the music.
	public enum MusicStreamId
	{
		/// <summary>
		/// The order sets the numeric values, so inserting a member renumbers every member after
		/// it.
		/// </summary>
		WorldMap,
		Game,
		Story,
		Chrismas_WorldMap,
		Chrismas_Game,
		Dynamic_Two,
	}
}
