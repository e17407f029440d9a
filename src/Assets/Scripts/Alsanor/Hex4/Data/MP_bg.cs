using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	public class MP_bg : IMP_bg
	{
		public void Update(JSONNode data)
		{
		}
	}
}
