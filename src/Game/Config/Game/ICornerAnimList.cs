/*
 * Looks up the corner animation configured for a given level.
 */
namespace Alsanor.Hex4
{
	public interface ICornerAnimList : IUpdateable
	{
		ICornerAnim GetCornerAnimByLevel(int level);
	}
}
