using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	public class MP_ItemWeight : IMP_ItemWeight
	{
		public void Update(JSONNode data)
		{
		}
	}
}
