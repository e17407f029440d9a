/*
 * Read-write fields that link a treasure box id to a reward id.
 */
namespace Alsanor.Hex4
{
	public interface ITreasureBox
	{
		int id { get; set; }
		int boxId { get; set; }
		int weight { get; set; }
		int repeat_gain { get; set; }
		int rewardId { get; set; }
	}
}
