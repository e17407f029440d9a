namespace Alsanor.Hex4
{
	// The directions a cannon turns through, clockwise from north (BoardNeighbors' numbers).
	public enum RotateDirection
	{
		NB = BoardNeighbors.NORTH,
		NE = BoardNeighbors.NORTH_EAST,
		SE = BoardNeighbors.SOUTH_EAST,
		SB = BoardNeighbors.SOUTH,
		SW = BoardNeighbors.SOUTH_WEST,
		NW = BoardNeighbors.NORTH_WEST,
		COUNT = BoardNeighbors.COUNT
	}
}
