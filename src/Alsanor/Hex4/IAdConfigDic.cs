/*
 * Finds an ad's settings by ad id and tells whether ads are on.
 */
namespace Alsanor.Hex4
{
	public interface IAdConfigDic : IUpdateable
	{
		IAdConfig GetAdConfig(int adID);
		bool IsAdOn();
	}
}
