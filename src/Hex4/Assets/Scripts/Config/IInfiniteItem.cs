/*
 * An infinite heart's id and the minutes of unlimited lives it gives.
 */
namespace Alsanor.Hex4
{
	public interface IInfiniteItem : IUpdateable
	{
		int id { get; }
		int time { get; }
	}
}
