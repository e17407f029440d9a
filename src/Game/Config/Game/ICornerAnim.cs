/*
 * A read-only view of one corner_anim config entry, which CornerAnim fills in Update.
 */
namespace Alsanor.Hex4
{
	public interface ICornerAnim : IUpdateable
	{
		int level { get; }
		string cornerAni { get; }
		bool pinMap { get; }
	}
}
