namespace Alsanor.Hex4
{
	// Directions from a board index, as InitNeighborMap numbers them, clockwise from north.
	public static class BoardNeighbors
	{
		public const int NONE = -1;
		public const int NORTH = 0;
		public const int NORTH_EAST = 1;
		public const int SOUTH_EAST = 2;
		public const int SOUTH = 3;
		public const int SOUTH_WEST = 4;
		public const int NORTH_WEST = 5;
		public const int COUNT = 6;

		// A move straight down through a gap in the board.
		public const int BEAM = 6;

		public static int OPPOSITE_OF(int direction)
		{
			return (direction + COUNT / 2) % COUNT;
		}
	}
}
