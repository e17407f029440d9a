using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	public class Skill : ISkill
	{
		public void Update(JSONNode data)
		{
		}
	}
}
