using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	public class CustomLevel : ICustomLevel
	{
		public void Update(JSONNode data)
		{
		}
	}
}
