using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	public class MP_RecipeWeight : IMP_RecipeWeight
	{
		public void Update(JSONNode data)
		{
		}
	}
}
