/*
 * An updateable unlock rule for a level: its number, and the coins and friend points it needs.
 */
namespace Alsanor.Hex4
{
	public interface ILevelUnlock : IUpdateable
	{
		int levelNO { get; }
		int needCoin { get; }
		int needFriendPoint { get; }
	}
}
