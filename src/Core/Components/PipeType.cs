/*
 * Pipe data on an entity; both directions start as BoardNeighbors.NONE until they are set.
 */
namespace Alsanor.Hex4
{
	public class PipeType : Hex4Component
	{
		public int pipeType { get; set; }
		public int index { get; set; }
		public int fromDirection = BoardNeighbors.NONE;
		public int toDirection = BoardNeighbors.NONE;
	}
}
