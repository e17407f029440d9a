/*
 * A buff entry with item id, rare type, percent, boss-only flag and flag.
 */
namespace Alsanor.Hex4
{
	public interface IDiceBuff : IUpdateable
	{
		int item_id { get; }
		int rare_type { get; }
		int percent { get; }
		bool boss_only { get; }
		int flag { get; }
	}
}
