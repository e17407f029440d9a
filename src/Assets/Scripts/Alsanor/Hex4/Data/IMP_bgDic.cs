/*
 * Looks up a my page background (IMP_bg) by its id.
 */
namespace Alsanor.Hex4
{
	public interface IMP_bgDic : IUpdateable
	{
		IMP_bg GetBgByID(int id);
	}
}
