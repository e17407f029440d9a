/*
 * A main line reward: the level it belongs to, a mid and an icon.
 */
namespace Alsanor.Hex4
{
	public interface IMainLineRewardConfig : IUpdateable
	{
		int levelid { get; }
		string mid { get; }
		string icon { get; }
	}
}
