/*
 * Holds two spawn flags, which Reset clears after injection and between uses.
 */
namespace Alsanor.Hex4
{
	public class Dropping : IDropping
	{
		public Dropping ()
		{
		}

		public bool shouldSpawn { get; set; }

		public bool shouldSpawnTreasure { get; set; }

		[PostConstruct]
		public void Reset ()
		{
			shouldSpawn = false;
			shouldSpawnTreasure = false;
		}
	}
}
