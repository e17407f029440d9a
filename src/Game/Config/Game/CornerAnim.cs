using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	public class CornerAnim : ICornerAnim
	{
		public void Update(JSONNode data)
		{
		}
	}
}
