using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	public class MP_Position_Forbidden : IMP_Position_Forbidden
	{
		public void Update(JSONNode data)
		{
		}
	}
}
