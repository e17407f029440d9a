/*
 * Holds the login activity's config entries as a list.
 */
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public interface ILoginActivityConfigList : IUpdateable
	{
		IList<ILoginConfig> LoginActivityConfigs { get; }
	}
}
