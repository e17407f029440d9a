using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	public class AvatarItem : IAvatarItem
	{
		public void Update(JSONNode data)
		{
		}
	}
}
