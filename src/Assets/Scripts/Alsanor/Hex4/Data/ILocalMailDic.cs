/*
 * Finds a local mail's data (LocalMailData) by its string id.
 */
namespace Alsanor.Hex4
{
	public interface ILocalMailDic : IUpdateable
	{
		LocalMailData GetMailByID(string id);
	}
}
