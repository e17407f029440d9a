namespace Alsanor.Hex4
{
	// A part of the world map (the worlds config): the levels from startIndex on, with their background
	// picture and music.
	public class World
	{
		public int startIndex { get; set; }
		public string background { get; set; }
		public string sound { get; set; }
	}
}
