/*
 * Gives every diamond package of the diamond shop's config.
 */
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public interface IDiamondPackagesShopConfig : IUpdateable
	{
		IList<DiamondPackagesShopConfig.DiamondPackagedShopConfigInfo> GetAllDiamondPackages();
	}
}
