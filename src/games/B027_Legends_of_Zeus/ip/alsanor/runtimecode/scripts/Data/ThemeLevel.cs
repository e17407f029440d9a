using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	public class ThemeLevel : IThemeLevel
	{
		public void Update(JSONNode data)
		{
		}
	}
}
