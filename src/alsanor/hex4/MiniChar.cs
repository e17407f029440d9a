using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	public class MiniChar : IMiniChar
	{
		public void Update(JSONNode data)
		{
		}
	}
}
