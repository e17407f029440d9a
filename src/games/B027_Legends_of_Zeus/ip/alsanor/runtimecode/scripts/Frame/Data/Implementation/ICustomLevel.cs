namespace Alsanor.Hex4
{
	public interface ICustomLevel : IUpdateable
	{
	}
}
