using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	public class DiceBuff : IDiceBuff
	{
		public void Update(JSONNode data)
		{
		}
	}
}
