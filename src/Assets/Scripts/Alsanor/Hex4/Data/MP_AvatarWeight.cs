using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	public class MP_AvatarWeight : IMP_AvatarWeight
	{
		public void Update(JSONNode data)
		{
		}
	}
}
