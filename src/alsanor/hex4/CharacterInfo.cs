using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	public class CharacterInfo : ICharacterInfo
	{
		public void Update(JSONNode data)
		{
		}
	}
}
