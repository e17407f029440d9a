/*
 * The read-only fields of one lucky bag prize, as LuckyBagItem loads them.
 */
namespace Alsanor.Hex4
{
	public interface ILuckyBagItem : IUpdateable
	{
		int id { get; }
		int bagID { get; }
		string mailID { get; }
		int weight { get; }
	}
}
