namespace Alsanor.Hex4
{
	public interface IThemeLevel : IUpdateable
	{
	}
}
