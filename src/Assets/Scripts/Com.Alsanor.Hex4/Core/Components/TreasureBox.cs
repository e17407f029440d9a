/*
 * Component holding a treasure box id, tallied when droppables exit.
 */
namespace Alsanor.Hex4
{
	public class TreasureBox : Hex4Component
	{
		public int boxID { get; set; }
	}
}
