using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	public class LoginConfig : ILoginConfig
	{
		public void Update(JSONNode data)
		{
		}
	}
}
