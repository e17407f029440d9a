/*
 * Flags for whether to spawn, and whether to spawn treasure.
 */
namespace Alsanor.Hex4
{
	public interface IDropping
	{
		bool shouldSpawn { get; set; }
		bool shouldSpawnTreasure { get; set; }
	}
}
