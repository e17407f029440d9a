using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	public class Buff : IBuff
	{
		public void Update(JSONNode data)
		{
		}
	}
}
