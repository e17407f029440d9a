/*
 * Configs as JSON nodes by string key, with settable updatePending and read-only enforceUpdate.
 */
using System.Collections.Generic;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	public interface IConfigService
	{
		IDictionary<string, JSONNode> configs { get; }
		bool updatePending { get; set; }
		bool enforceUpdate { get; }
	}
}
