/*
 * A config object that loads its fields from a JSON node through Update.
 */
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	public interface IUpdateable
	{
		void Update(JSONNode data);
	}
}
